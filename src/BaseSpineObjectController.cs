/*
 * Abstract base for spine scene objects. Each holds an index, -1 by default, and must implement
 * the init, start, miss and attacked callbacks.
 */
using UnityEngine;

public abstract class BaseSpineObjectController : MonoBehaviour {

	public int idx = -1;
	public int GetIdx(){ return this.idx; }

	public abstract void SetIdx(int idx);

	public abstract void Init();

	public abstract void OnControllerStart();

	public abstract bool OnControllerMiss(int idx);

	public abstract void OnControllerAttacked(int result, bool isDeaded);

}

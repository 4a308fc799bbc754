using UnityEngine;

/// <summary>
/// This class carries no state, and its Start and Update do nothing, so attaching it has no effect.
/// </summary>
public class ChangeNamePanel : MonoBehaviour {

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}
}

/*
 * Registers itself as Instance and survives scene loads via DontDestroyOnLoad.
 */
using UnityEngine;

public class GameInitManager : MonoBehaviour {

	public static GameInitManager Instance { get; set; }

	void Awake()
	{
		Instance = this;
	}
	void Start () {

		DontDestroyOnLoad (this.gameObject);
	}
	

	void Update () {
	
	}
}

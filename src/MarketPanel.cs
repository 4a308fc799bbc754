using UnityEngine;

/// <summary>
/// Empty panel component.
/// </summary>
public class MarketPanel : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}

using UnityEngine;

/// <summary>
/// Persistent root object; DontDestroyOnLoad keeps it and its children alive across scene loads.
/// </summary>
public class SDK : MonoBehaviour
{
	
	// Use this for initialization
	void Awake()
	{
		DontDestroyOnLoad(gameObject);
	}
}

using UnityEngine;

/// <summary>
/// messenger helper.
/// </summary>
public sealed class MessengerHelper : MonoBehaviour
{
    
	private void Awake()
	{
        // whatever you are attaching the component to should live through scene loads,
        // otherwise the messenger it creates will be destroyed and you will lose all registered
        // event listeners.
		DontDestroyOnLoad(gameObject);
	}
	
	/// <summary>
	/// Unity calls this after every scene load, and Awake keeps this object alive, so no listener
	/// outlives a scene.
	/// </summary>
	public void OnLevelWasLoaded(int unused)
	{
        // remove all event listeners 
		Messenger.Cleanup();
	}
}

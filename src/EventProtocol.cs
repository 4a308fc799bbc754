/*
 * Exposes one static UEventDispatcher shared by all callers; the component itself does nothing.
 */
using UnityEngine;
	
public class EventProtocol :  MonoBehaviour
{		
	public static readonly UEventDispatcher dispatcher  = new UEventDispatcher();

	void Start ()
	{

	}
	
	void Update ()
	{
	}

}

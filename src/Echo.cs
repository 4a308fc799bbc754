/*
 * Wraps Unity's Debug logging so that every message, warning or error passes through one switch
 * and is dropped when the switch is off.
 */
using UnityEngine;

public  class  Echo
{
	/// <summary>
	/// Copied once when Echo's static fields initialize, so changing Config.EnableLog afterward has
	/// no effect here.
	/// </summary>
	private static bool EnableLog = Config.EnableLog; 

	public static void Log(object message)  {  
		Log (message, null);
	}
	
	public static void Log(object message, Object context)  
	{  
		if (EnableLog) 
		{
			Debug.Log(message, context);
		}
	}



	public static void LogError(object message)  {  
		LogError(message, null);
	}
	
	public static void LogError(object message, Object context)  {  
		if (EnableLog) 
		{
			Debug.LogError(message, context);
		}
	}


	
	public static void LogWarning(object message)  {  
		LogWarning(message, null);
	}
	
	public static void LogWarning(object message, Object context)  {  
		if (EnableLog) 
		{
			Debug.LogWarning(message, context);
		}
	}

}

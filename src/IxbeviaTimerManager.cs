/*
 * Drives one-shot timer items from a static dictionary keyed by caller-chosen objects. Run must be
 * called periodically. It samples Time.time once and passes that same value to a snapshot of the
 * items, so callbacks can Register or UnRegister without disturbing the loop. Items that have
 * fired stay registered until UnRegister.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Ixbevia timer manager.
/// 优化：因为对时间同一取值，为了避免同一个delay取值不一样，将delay 从start、completed中分离出来。
/// 这样可以在run里只取一次时间值。
/// 同时在delegate中可以将object的值返回给调用者。
/// </summary>
public class IxbeviaTimerManager
{
	public static float  time = 0;

	public static Dictionary<object,IxbeviaTimerItem> timerDict = new Dictionary<object, IxbeviaTimerItem>();
 
	public IxbeviaTimerManager ()
	{
	}
	
	public static void Run ()
	{
		time = Time.time;

		IxbeviaTimerItem[] itemValues = new IxbeviaTimerItem[timerDict.Values.Count];
		timerDict.Values.CopyTo(itemValues,0);

		foreach (IxbeviaTimerItem timerItem in itemValues) {

			if (timerItem != null) {
				timerItem.Run(time);
			}
		}

	}

	public static void Register(object objectId,float delayTime,IxbeviaAlvadex.IxbeviaDelegate2 callback)
	{
		// A second Register with a key that is already present is ignored.
		if (!timerDict.ContainsKey (objectId)) {

			// The start time is the value sampled by the last Run, not the current Time.time.
			IxbeviaTimerItem item = new IxbeviaTimerItem(objectId, time, delayTime,callback);
			timerDict.Add (objectId, item);
		}
	}

	public static void UnRegister(object objectId)
	{

		if (timerDict.ContainsKey (objectId)) {

			timerDict.Remove(objectId);
		}
	}
	
}

/*
 * Repeating timers keyed by any object: Register stores a TimerItem, and each TimerManager.Run
 * reads Time.time and lets every item fire its callback for the periods that have elapsed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 单元定时计时器
/// </summary>
public class TimerItem
{

	public float currentTime = 0;

	public float delayTime;

	public Action callback;

	public TimerItem(float time, float delayTime, Action callback)
	{
		this.currentTime = time;
		this.delayTime = delayTime;
		this.callback = callback;

	}

	public void Run(float time)
	{

		float tp = time - currentTime;

		if (tp >= delayTime)
		{

			// With delayTime 1 and tp 2.5, count is 1.5, so the loop runs twice; yu is 0.5, and
			// currentTime moves to time-0.5, which keeps the leftover time.
			float count = tp / delayTime - 1;

			float yu = tp % delayTime;

			for (int i = 0; i < count; i++)
			{
				callback();
			}


			currentTime = time - yu;
		}

	}

	public void Run2(float time)
	{

		float tp = time - currentTime;

		if (tp >= delayTime)
		{

			float count = tp / delayTime - 1;

			float yu = tp % delayTime;

			for (int i = 0; i < count; i++)
			{
				callback();
			}


			currentTime = time - yu;
		}

	}

}

public class TimerManager
{

    /// <summary>
    /// 当前时间
    /// </summary>
	public static float time;
	
	/// <summary>
	/// 计时器列表
	/// </summary>
	public static Dictionary<object,TimerItem> timerList = new Dictionary<object, TimerItem>();
	
    public static void Run()
	{
		time = Time.time;

		// The values are copied first so that callbacks can Register or UnRegister without
		// breaking the loop.
		TimerItem[] array = new TimerItem[timerList.Values.Count];
		timerList.Values.CopyTo(array, 0);

		foreach (TimerItem timerItem in array)
		{
			if (timerItem != null)
			{
				timerItem.Run(time);
			}
		}
	}

	public static void Register(object objectItem,float delayTime ,Action callback)
	{
		// A repeated key keeps its existing timer; new timers start counting from the time stored
		// by the last Run.
		if (!timerList.ContainsKey(objectItem)){
			TimerItem timeItem  = new TimerItem(time,delayTime,callback);
			timerList.Add(objectItem,timeItem);
		}
	}

	public static void UnRegister(object objectItem)
	{
		if (timerList.ContainsKey(objectItem)){
			timerList.Remove(objectItem);
		}
	}
}

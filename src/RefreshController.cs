/*
 * Plain singleton holding one multicast refresh event that callers can subscribe to, unsubscribe
 * from, fire or clear.
 */
using UnityEngine;
using System;

public class RefreshController : ZenleRex.Singleton<RefreshController> {
	public RefreshController(){}

	private event Action RefreshEvent;

	public void ExeEvent(){
		// The null check keeps firing safe when nothing is subscribed.
		if(RefreshEvent != null){
			RefreshEvent();
		}
	}

	public void AddEvent(Action action){
		RefreshEvent += action;
	}

	public void RemoveEvent(Action action){
		RefreshEvent -= action;
	}

	public void Reset(){
		RefreshEvent = null;
	}
}

/*
 * A one-shot timer entry: Run subtracts the registration time from the supplied clock, calls the
 * callback with the id once delayTime has passed, then latches isTimeout so it never fires again.
 */
using UnityEngine;

public class IxbeviaTimerItem
{
	public object id = null;
	public float currentTime = 0;
	public float delayTime = 0;
	public IxbeviaAlvadex.IxbeviaDelegate2 callback = null;
	private bool isTimeout = false;
	
	public IxbeviaTimerItem ()
	{
	}

	public IxbeviaTimerItem (object id, float time, float delay,IxbeviaAlvadex.IxbeviaDelegate2 callback)
	{
		this.id = id;
		this.currentTime = time;
		this.delayTime = delay;
		this.callback = callback;
	}

	public void Run(float time){
		
	
		if (!isTimeout) {

		
			float remainTime = time - this.currentTime;
			if (remainTime >= delayTime) {
				callback (id);

				isTimeout = true;
			}
		}
	}
	
	
}

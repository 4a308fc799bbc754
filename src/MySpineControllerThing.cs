using UnityEngine;

using Spine; // All the spine-unity classes are in the spine namespace,

public class MySpineControllerThing : MonoBehaviour
{
	public FightMenuPanel m_FightMenuPanel;
	
	// Spine Event Data:
	public string footstepEventName = "footstep";
	
	// Use this for initialization
	void Start ()
	{
		
		// Without a SkeletonAnimation, no handlers are attached.
		SkeletonAnimation skeletonAnimation = GetComponent<SkeletonAnimation> ();
		
		
		if (skeletonAnimation == null) {
			return;
		}
		skeletonAnimation.state.Event += HandleEvent;
		// You can add delegates for events from C# using anonymous void functions.		
		// You can add delegates for events from C# using anonymous void functions.
		skeletonAnimation.state.Start +=
            delegate(Spine.AnimationState state, int trackIndex) {
			Debug.Log (string.Format ("track {0} started a new animation.", trackIndex));
		};
		// End fires for every track. Each ending notifies the panel and hides this object.
		skeletonAnimation.state.End += AniFinish;
		Debug.Log ("An animation ended!");
	}
	
	private void HandleEvent (Spine.AnimationState state, int trackIndex, Spine.Event e)
	{
		//  e.Data: This is a reference to the data in SkeletonData that defines the Event.
		if (e.Data.Name == footstepEventName) {
			Debug.Log ("Play a footstep sound!");
		}
	}
	
	/// <summary>
	/// m_FightMenuPanel must be assigned in the inspector before any animation ends.
	/// </summary>
	public void AniFinish (Spine.AnimationState state, int trackIndex)
	{
		m_FightMenuPanel.RegoFinish ();
		gameObject.SetActive (false);
	}
}

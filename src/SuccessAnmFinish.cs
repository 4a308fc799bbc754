using UnityEngine;

/// <summary>
/// Shows the success info once the success animation state is left.
/// </summary>
public class SuccessAnmFinish : StateMachineBehaviour {

	// OnStateExit is called when a transition ends and the state machine finishes evaluating this state
	override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
		Debug.Log("SuccessAnmFinish >>>成功界面anim动画播放完成");
		// Runs on every exit from this state, so SuccessPanel must exist by then.
		SuccessPanel.Instance.ShowSuccessInfo ();
	}
}

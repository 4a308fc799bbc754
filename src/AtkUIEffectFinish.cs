/*
 * Deactivates the Animator's GameObject whenever the attached state is exited.
 */
using UnityEngine;
using Spine.Unity;

public class AtkUIEffectFinish : StateMachineBehaviour {

	override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex){

		animator.gameObject.SetActive (false);
	}
}

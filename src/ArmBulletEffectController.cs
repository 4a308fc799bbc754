/*
 * When a hit effect's animator state exits, hides it and hands it back to the arm's effect pool.
 */
using UnityEngine;

public class ArmBulletEffectController : StateMachineBehaviour {
  override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
  {
	animator.gameObject.SetActive(false);

	ArmActionController.Instance.RecycleEffect(animator.gameObject);
  }
}

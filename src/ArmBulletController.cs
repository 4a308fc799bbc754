/*
 * When a bullet's animator state exits, hides the bullet, returns it to the arm's pool and spawns
 * a hit effect.
 */
using UnityEngine;

public class ArmBulletController : StateMachineBehaviour {
  override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
  {
	animator.gameObject.SetActive(false);

	if (ArmActionController.Instance != null)
	{
		 ArmActionController.Instance.RecycleBullet(animator.gameObject);
		 ArmActionController.Instance.MkHitEffect();
	}
  }
}

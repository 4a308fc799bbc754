/*
 * A press enemy whose animator is stopped at init. Being attacked shows the press girl and locks
 * the play result that the base miss handler later credits. Starting pauses shots and turns on the
 * mask, the boss effects and the boss animation.
 */
using UnityEngine;

using GameLogic;
using FormulaBase;

public class PressEnemyController : PressEnemyBaseController {

	public override void Init()
	{
		Animator animator = this.gameObject.GetComponent<Animator>();
		animator.Stop();
	}

	public override void OnControllerAttacked(int result, bool isDeaded)
	{
		Attacks.AttacksInstance.ShowPressGirl(true);

		StageBattleComponent.Instance.SetPlayResultLock((uint)result, 1);
	}

	public override void OnControllerStart()
	{
		base.OnControllerStart();

		// The list is indexed by this node's idx, so idx must be a valid music data position by
		// the time the node starts.
		System.Collections.ArrayList list = StageBattleComponent.Instance.GetMusicData();

		((MusicData)list[this.idx]).SetShotPause(new decimal(1));

		GameSceneManager.Instance.ShowLongPressMask(true);

		Attacks.AttacksInstance.ShowPressBossEffect(true);
		Attacks.AttacksInstance.ShowRadialBlur(true);

		SpineActionController.Play("comein", this.gameObject);

		string dynAnimation = StageBattleComponent.Instance.GetNodeBossAnimationByIdx(this.idx);

		Boss.Instance.Play(dynAnimation);
		Debug.Log("Long press play start, at " + this.idx + " " + dynAnimation);
	}
}

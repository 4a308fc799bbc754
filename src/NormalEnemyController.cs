/*
 * A normal enemy that, when missed, lets the miss play decide whether the girl takes a hit. It
 * then removes itself if it is an empty node.
 */
using UnityEngine;

using GameLogic;
using FormulaBase;

public class NormalEnemyController : BaseEnemyObjectController {

	public override void OnAttackDestory() {
		if (!this.IsEmptyNode()) {
			return;
		}

		Destroy(this.gameObject);
	}
	
	public override void OnControllerStart()
	{
		base.OnControllerStart();
	}

	public override bool OnControllerMiss(int idx)
	{
		// On a true result the miss label, the hit and the girl's hit effect are shown. The result
		// is returned unchanged.
		bool ret = GameGlobal.gGameMissPlay.MissResult(idx);
		if (ret)
		{
			CharBehaviour.GirlInstance.ShowLabel(GameTouchPlay.RESULT_MISS);
			Attacks.AttacksInstance.BeAttacked();
			GirlManager.Instance.BeAttackEffect();
		}

		OnAttackDestory();

		return ret;
	}
}

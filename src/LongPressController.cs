/*
 * Resolves a long-press node that reaches its miss point. It counts as a hit only if the player is
 * both pressing and punching at that moment.
 */
using UnityEngine;

using GameLogic;
using FormulaBase;

public class LongPressController : BaseEnemyObjectController {

	public override bool OnControllerMiss(int idx)
	{
		uint comboRet = GameTouchPlay.RESULT_PERFECT;
		// If either check fails, the node takes the base miss path and the girl is hit. Otherwise
		// a perfect result, a combo and the success effects are recorded.
		if (!GameGlobal.gGameTouchPlay.IsPressing() || !GameGlobal.gGameTouchPlay.IsPunch())
		{
			base.OnControllerMiss(idx);
			// Both invincibility timers are cleared on either branch.
			GameGlobal.gGameMissPlay.SetInvincibleTime(new decimal(0));
			GameGlobal.gGameTouchPlay.SetInvincibleTime(new decimal(0));

			GirlManager.Instance.BeAttackEffect();
			Attacks.AttacksInstance.BeAttacked();
		} else {
			GameGlobal.gGameTouchPlay.TouchResult(idx, GameTouchPlay.RESULT_PERFECT, 1);
			GameGlobal.gGameTouchPlay.PlayComboPhaser(GameTouchPlay.RESULT_PERFECT, true);
			GameGlobal.gGameTouchPlay.PlaySuccessed(idx, GameTouchPlay.RESULT_PERFECT);
			GameGlobal.gGameMissPlay.SetInvincibleTime(new decimal(0));
			GameGlobal.gGameTouchPlay.SetInvincibleTime(new decimal(0));

			GirlAttackedSuccessful(comboRet, true);
			Attacks.AttacksInstance.ShowPressGirl(true);
		}

		return true;
	}
}

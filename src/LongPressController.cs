using UnityEngine;

using GameLogic;
using FormulaBase;

public class LongPressController : BaseEnemyObjectController {

	public override bool OnControllerMiss(int idx)
	{
		uint comboRet = 4;
		// Counts as held only if the player is both pressing and punching. Otherwise the base miss
		// runs and the girl is hit.
		if (!GameGlobal.gGameTouchPlay.IsPressing() || !GameGlobal.gGameTouchPlay.IsPunch())
		{
			base.OnControllerMiss(idx);
			// Both branches clear both invincibility timers.
			GameGlobal.gGameMissPlay.SetInvincibleTime(new decimal(0));
			GameGlobal.gGameTouchPlay.SetInvincibleTime(new decimal(0));

			GirlManager.Instance.BeAttackEffect();
			Attacks.AttacksInstance.BeAttacked();
		} else {
			GameGlobal.gGameTouchPlay.TouchResult(idx, 4, 1);
			GameGlobal.gGameTouchPlay.PlayComboPhaser(4, true);
			GameGlobal.gGameTouchPlay.PlaySuccessed(idx, 4);
			GameGlobal.gGameMissPlay.SetInvincibleTime(new decimal(0));
			GameGlobal.gGameTouchPlay.SetInvincibleTime(new decimal(0));

			GirlAttackedSuccessful((uint)comboRet, true);
			Attacks.AttacksInstance.ShowPressGirl(true);
		}

		return true;
	}
}

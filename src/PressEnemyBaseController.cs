/*
 * Base for pressed enemies. On a miss it reads the locked play result, then either fails the press
 * or credits that result, depending on whether the player is still pressing.
 */
using UnityEngine;

using GameLogic;
using FormulaBase;

public class PressEnemyBaseController : BaseEnemyObjectController {

	public override void OnControllerStart()
	{
	}

	public override bool OnControllerMiss(int idx)
	{
		// This is read before either branch, so the result credited is whatever lock was set
		// earlier, for example by PressEnemyController.OnControllerAttacked.
		uint resultCode = StageBattleComponent.Instance.GetPlayResultLock();
		if (!GameGlobal.gGameTouchPlay.IsPressing())
		{
			base.OnControllerMiss(idx);

			GirlManager.Instance.ResetAttacker();
			StageBattleComponent.Instance.SetPlayResultLock(1, 1);
			// Both branches set touch invincibility to 2, and the method returns true either way.
			GameGlobal.gGameTouchPlay.SetInvincibleTime(new decimal(2));
		} else {
			GameGlobal.gGameTouchPlay.TouchResult(idx, resultCode, 1);
			GameGlobal.gGameTouchPlay.PlayComboPhaser(resultCode, true);
			GameGlobal.gGameTouchPlay.ShowPlayResult(idx, 1, 4);
			GameGlobal.gGameTouchPlay.PlaySuccessed(idx, resultCode);
			GameGlobal.gGameTouchPlay.SetInvincibleTime(new decimal(2));
			Attacks.AttacksInstance.ShowPressGirl(true);
		}

		Debug.Log("OnCotrollerMiss in PressEnemyBaseController , pressing is " + GameGlobal.gGameTouchPlay.IsPressing());

		return true;
	}
}

/*
 * A miss on this node plays the girl's run1 attack without exchange and reports false.
 */
using UnityEngine;

using GameLogic;
using FormulaBase;

public class LongPressEndNodeController : BaseEnemyObjectController {

	public override bool OnControllerMiss(int idx)
	{
		GirlManager.Instance.AttacksWithoutExchange(0, "run1");
		return false;
	}
}

/*
 * An obstacle that ignores being attacked and destroys its own object on attack-destroy only when
 * it is an empty node.
 */
using UnityEngine;

using GameLogic;
using FormulaBase;

public class ObstacleController : BaseEnemyObjectController {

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

	public override void OnControllerAttacked(int result, bool isDeaded)
	{
	}
}

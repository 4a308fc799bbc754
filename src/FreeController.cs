/*
 * An enemy node with empty start and attacked handlers whose miss handler reports false.
 */
using GameLogic;
using FormulaBase;

public class FreeController : BaseEnemyObjectController {
 
	public override void OnControllerStart()
	{
	}

	public override void OnControllerAttacked(int result, bool isDeaded)
	{
	}

	public override bool OnControllerMiss(int idx)
	{
		return false;
	}
}

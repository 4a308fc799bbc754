/*
 * Adds nothing to the base enemy controller, so all its behaviour comes from there.
 */
using GameLogic;
using FormulaBase;

public class GoldEnemyController : BaseEnemyObjectController {

}

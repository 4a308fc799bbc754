/*
 * When the panel's animator state exits, the battle exits to MainUIScene; the time scale is left
 * unchanged.
 */
using UnityEngine;
using FormulaBase;

public class Recharge2PanelController : StateMachineBehaviour {
    public Recharge2PanelController() {

    }

    /// <summary>
    /// 面板的退出状态时调用的代码
    /// </summary>
    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        StageBattleComponent.Instance.Exit("MainUIScene");
    }
}

/*
 * When the fail panel's animator state exits, time is set back to normal speed and the battle
 * exits to MainUIScene.
 */
using UnityEngine;
using FormulaBase;

public class FailUIControl : StateMachineBehaviour {
    public FailUIControl() {

    }

    /// <summary>
    /// 失败界面的退出状态时调用的代码
    /// </summary>
    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        Time.timeScale = 1;
        StageBattleComponent.Instance.Exit("MainUIScene");
    }
}

/*
 * When the fail panel's animator leaves the ReviveYes state the player is revived; leaving any
 * other state only closes the panel.
 */
using UnityEngine;
using FormulaBase;

public class ReviveUIControl : StateMachineBehaviour {
    private static string BTN_NAME_YES = "ReviveYes";

    public ReviveUIControl() {

    }

    /// <summary>
    /// 失败界面的退出状态时调用的代码
    /// </summary>
    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        if (stateInfo.IsName(ReviveUIControl.BTN_NAME_YES)) {
            // Revive
            ReviveUI.Instance.Revive();
        }
        else {
            // Exit
            UIManagers.Instance.CloseUI(UIType.FailPanel);
        }
    }
}

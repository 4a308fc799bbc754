/*
 * Animator state behaviour for the settlement layer; its state-exit handler does nothing.
 */
using UnityEngine;
using GameLogic;

public class SettleLayerController : StateMachineBehaviour {
    public SettleLayerController() {

    }

    /// <summary>
    /// 结算界面的退出状态时调用的代码
    /// </summary>
    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
    }
}

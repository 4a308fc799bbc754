/*
 * When the start layer's animation state exits, the layer is hidden, the game starts through
 * StartUI with no sender and trigger id 0, and touch input is focused.
 */
using UnityEngine;

public class StartLayerController : StateMachineBehaviour {
    public StartLayerController() {

    }

    /// <summary>
    /// 开始界面的动画
    /// </summary>
    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) {
        animator.gameObject.SetActive(false);
        StartUI.Instance.GameStart(null, 0, null);            //主游戏开始
        DYUnityLib.TouchControlCenter.Instance.FocusOnTouch();
    }
}

using UnityEngine;

/// <summary>
/// Animator state behaviour whose exit callback takes no action.
/// </summary>
public class VicToryBehaviour : StateMachineBehaviour {

    // OnStateExit is called when a transition ends and the state machine finishes evaluating this state
    override public void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
    
    }

}

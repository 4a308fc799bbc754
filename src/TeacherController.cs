/*
 * Advances the teaching stage by one step each time this object starts: it flags the stage as a
 * teaching stage and caches each girl's SkeletonAnimation. While stateIndex is inside the lock
 * tables it sets the beat and jump locks from them. Past the tables it pauses play and shows that
 * step's teaching button instead. A miss always returns false.
 */
using UnityEngine;
using GameLogic;
using FormulaBase;

public class TeacherController : BaseEnemyObjectController
{
    private int stateIndex = 0;
    static protected bool[] stateBeatLock = {
                                                true,   //0
                                            };
    static protected bool[] stateJumpLock = {
                                                true,   //0
                                            };
    SkeletonAnimation[] mainCharsAnim;

    override public void OnControllerStart()
    {
        StageTeachComponent.Instance.SetIsTeachingStage(true);

        // The array matches the girl count; slots for null girls stay null.
        mainCharsAnim = new SkeletonAnimation[GirlManager.Instance.Girls.Length];
        for (int i = 0; i < GirlManager.Instance.Girls.Length; ++i )
        {
            GameObject girl = GirlManager.Instance.Girls[i];
            if (girl == null)
            {
                continue;
            }
            mainCharsAnim[i] = girl.GetComponent<SkeletonAnimation>();
        }

        // With one entry per table, the first start sets both locks to true and any later start of
        // this instance takes this path: time scale 0, music and fixed timer paused, button shown,
        // fight menu blocked.
        if (stateIndex >= stateBeatLock.Length)
        {
            Time.timeScale = 0;
            AudioManager.Instance.PauseBackGroundMusic();
            DYUnityLib.FixUpdateTimer.PauseTimer();
            StageTeachComponent.Instance.ShowButton(stateIndex);
            ++stateIndex;
            FightMenuPanel.Instance.ForceCannotPress();
            return;
        }
        StageTeachComponent.Instance.SetBeatLock(stateBeatLock[stateIndex]);
        StageTeachComponent.Instance.SetJumpLock(stateJumpLock[stateIndex]);
        ++stateIndex;
    }

    override public bool OnControllerMiss(int idx)
    {
        return false;
    }
}

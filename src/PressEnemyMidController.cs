/*
 * Middle of a long-press note: start arms a countdown of 3 that drops by 0.01 on each unpaused
 * FixedUpdate, destroying the object after 300 steps, while a miss destroys it at once and returns
 * the base result.
 */
using UnityEngine;
using GameLogic;
using FormulaBase;

public class PressEnemyMidController : PressEnemyBaseController
{
    decimal countdown = -1;
    void FixedUpdate()
    {
        if (DYUnityLib.FixUpdateTimer.IsPausing() == true)
        {
            return;
        }

        if (countdown < 0)
        {
            return;
        }

        countdown = countdown - 0.01m;
        if (countdown != 0)
        {
            return;
        }

        gameObject.SetActive(false);
        Destroy(gameObject);
    }

    override public void OnControllerStart()
    {
        countdown = 3m;
    }

    override public bool OnControllerMiss(int idx)
    {
        bool bRet = base.OnControllerMiss(idx);
        gameObject.SetActive(false);
        Destroy(gameObject);
        return bRet;
    }
}

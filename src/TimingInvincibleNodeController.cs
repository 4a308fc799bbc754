/*
 * Turns a node into a timed invincibility buff triggered by a miss rather than an attack, since
 * OnControllerAttacked is empty. A miss sets the invincible time, adds the buff, plays "comeout3"
 * and starts DelayToDestroy, which after time seconds removes the buff and destroys the object;
 * the miss handler returns false.
 */
using UnityEngine;
using System.Collections;
using FormulaBase;
using GameLogic;
using DYUnityLib;
using Spine;

public class TimingInvincibleNodeController : BaseEnemyObjectController
{
    bool isBeAttacked = false;
    float time = 10.0f;

    override public void OnControllerStart()
    {
        base.OnControllerStart();
        EnemyManager.Instance.Enemies[0].SetDynamicData("BOTTLE_TYPE", 1);		//护盾瓶会左右移动（设置瓶子类型为1）
    }

    override public void OnControllerAttacked(int result, bool isDeaded)
    {
    }

    IEnumerator DelayToDestroy()
    {
        yield return new WaitForSeconds(time);
        TimingBuffDelegateManager.Instance.DelInvincibleTimingBuffEvent();
        DestroyImmediate(gameObject);
    }

    public override bool OnControllerMiss(int idx)
    {
        base.OnControllerMiss(idx);
        // The float goes through its string form into decimal: 10.0f prints as "10", giving 10m.
        GameGlobal.gGameMissPlay.SetInvincibleTime(decimal.Parse(time.ToString()));
        TimingBuffDelegateManager.Instance.AddInvincibleTimingBuffEvent();
        SpineActionController.Play("comeout3", gameObject);
        StartCoroutine("DelayToDestroy");
        return false;
    }
}

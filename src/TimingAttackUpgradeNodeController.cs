/*
 * Turns a node into a timed attack-upgrade buff. On start it sets the first enemy's BOTTLE_TYPE to
 * 1. The first attack whose result is not HIT adds the buff, plays "comeout3" and starts
 * DelayToDestroy, which after time seconds removes the buff and destroys the object.
 */
using UnityEngine;
using System.Collections;
using FormulaBase;
using GameLogic;
using DYUnityLib;
using Spine;

public class TimingAttackUpgradeNodeController : BaseEnemyObjectController
{
    bool isBeAttacked = false;
    float time = 10.0f;
    void Start()
    {
        gameObject.name = "TestScoreAdditionDemo1111111111111";
    }

    override public void OnControllerStart()
    {
        base.OnControllerStart();
        EnemyManager.Instance.Enemies[0].SetDynamicData("BOTTLE_TYPE", 1);		//护盾瓶会左右移动（设置瓶子类型为1）
    }

    override public void OnControllerAttacked(int result, bool isDeaded)
    {
        // isBeAttacked limits this to one trigger, so the buff is added once and removed once.
        if (isBeAttacked == false && result != (int)MusicNodeGrade.HIT)
        {
            TimingBuffDelegateManager.Instance.AddAttackUpgradeTimingBuffEvent();
            SpineActionController.Play("comeout3",gameObject);
            StartCoroutine("DelayToDestroy");
            isBeAttacked = true;
        }        
    }

    IEnumerator DelayToDestroy()
    {
        // WaitForSeconds runs on scaled time, so while Time.timeScale is 0 the buff lasts longer.
        yield return new WaitForSeconds(time);
        TimingBuffDelegateManager.Instance.DelAttackUpgradeTimingBuffEvent();
        DestroyImmediate(gameObject);
    }
}

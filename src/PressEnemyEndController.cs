/*
 * Closes a long-press note. On start it finds the press head spawned by an earlier node, replays
 * its "EnemyPress" animation and plays the boss's "longnote_over". Init arms a countdown that
 * FixedUpdate runs down; either the countdown reaching zero or a miss calls AfterEnd, which hides
 * the press effects, resets the attacker, unlocks the play result and destroys both this object
 * and the head.
 */
using UnityEngine;
using System.Collections;
using GameLogic;
using FormulaBase;

public class PressEnemyEndController : PressEnemyBaseController
{
    const string PERFAB_PRESS = "Level1/EnemyPress";
    GameObject headObject;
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

        // Decimal keeps each step exact, so 3 reaches exactly 0 after 300 unpaused steps; with
        // binary floats the != 0 test could step past zero.
        countdown = countdown - 0.01m;
        if (countdown != 0)
        {
            return;
        }

        AfterEnd();
    }


    override public void Init()
    {
        countdown = 3m;
    }

    override public void OnControllerStart()
    {
        headObject = FindHeadObject();
        if (headObject == null)
        {
            return;
        }
            
        Animator anim = headObject.GetComponent<Animator>();
        anim.Rebind();
        anim.Play("EnemyPress");

        Boss.Instance.Play("longnote_over");
        Attacks.AttacksInstance.ShowPressBossEffect(false);
        Debug.Log("Long press " + idx + " end");
    }

    override public bool OnControllerMiss(int idx)
    {
        base.OnControllerMiss(idx);
        AfterEnd();
        return true;
    }

    void AfterEnd()
    {
        Attacks.AttacksInstance.ShowRadialBlur(false);
        Attacks.AttacksInstance.ShowPressGirl(false);

        GirlManager.Instance.ResetAttacker();

        StageBattleComponent.Instance.UnLockPlayResult();

        this.gameObject.SetActive(false);
        Object.Destroy(this.gameObject);

        if (headObject != null)
        {
            Object.Destroy(headObject);
        }
    }

    GameObject FindHeadObject()
    {
        ArrayList gTeachData = StageBattleComponent.Instance.GetMusicData();
        // Walks back from idx down to 1 and takes the nearest node whose maskAnimation is the
        // press prefab; index 0 is not examined.
        for (int i = idx; i > 0; i--)
        {
            MusicData md = (MusicData)gTeachData[i];
            if (md.maskAnimation == PERFAB_PRESS)
            {
                return FormulaBase.EnemyManager.Instance.GetObj(i);
            }
        }

        return null;
    }
}

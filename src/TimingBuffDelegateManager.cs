/*
 * A singleton manages three timed battle buffs as delegate chains: score times five, a one-step
 * judgement upgrade and invincibility. Each Add method is guarded by a static flag, so the handler
 * is attached and the buff item is added to BattleBuffTabelManager only once while active. Del
 * reverses both steps. The Clear methods reset the flag and the chain but leave the buff table
 * alone.
 */
using System;
using System.Security.Policy;
using UnityEngine;

public class TimingBuffDelegateManager
{
    private static TimingBuffDelegateManager msinstance;

    #region 关卡分数加成
    public delegate int ScoreAdditionTimingBuffDelegate(int num);
    public ScoreAdditionTimingBuffDelegate ScoreAdditionTimingBuffHandle;    // 声明委托。

    /// <summary>
    /// True from a successful Add until Del or Clear; it blocks a second subscription.
    /// </summary>
    private static bool IsScoreAdditionTimingBuffExit = false;
    #endregion

    #region 攻击强化
    public delegate UInt32 AttackUpgradeTimingBuffDelegate(UInt32 flag);
    public AttackUpgradeTimingBuffDelegate AttackUpgradeTimingBuffHandle;    // 声明委托。

    private static bool IsAttackUpgradeTimingBuffExit = false;
    #endregion

    #region 无敌状态
    public delegate void InvincibleTimingBuffDelegate();
    public InvincibleTimingBuffDelegate InvincibleTimingBuffHandle;    // 声明委托。

    private static bool IsInvincibleTimingBuffExit = false;
    #endregion

    #region 单例
    public static TimingBuffDelegateManager Instance
    {
        get
        {
            if (null == msinstance)
            {
                msinstance = new TimingBuffDelegateManager();
            }
            return msinstance;
        }
        set { msinstance = value; }
    }
    #endregion

    /// <summary>
    /// 清除委托链
    /// </summary>
    public void ClearAllEvent()
    {
        // Each clear also resets its flag, so the next Add call attaches the handler again.
        ClearScoreAdditionTimingBuffEvent();
        ClearAttackUpgradeTimingBuffEvent();
        ClearInvincibleTimingBuffEvent();
    }

    /// <summary>
    /// Multiplies by five: 20 becomes 100.
    /// </summary>
    public int ScoreAdditionTimingBuff(int score) {

        return score * 5;
    }

    /// <summary>
    /// A repeat call while the buff is active returns early, which keeps exactly one handler and
    /// one buff item.
    /// </summary>
    public void AddScoreAdditionTimingBuffEvent() 
    {
        if (IsScoreAdditionTimingBuffExit)
        {
            return;
        }
        IsScoreAdditionTimingBuffExit = true;
        ScoreAdditionTimingBuffHandle += ScoreAdditionTimingBuff;

        BattleBuffTabelManager.Instance.addBuffItem(BattleBuffTabelManager.mBuffType.AddScoreBuff);
    }

    /// <summary>
    /// Runs without checking the flag. Removing a handler that is absent leaves the delegate
    /// unchanged, but removeBuffItem is still called.
    /// </summary>
    public void DelScoreAdditionTimingBuffEvent()
    {
        IsScoreAdditionTimingBuffExit = false;
        ScoreAdditionTimingBuffHandle -= ScoreAdditionTimingBuff;

        BattleBuffTabelManager.Instance.removeBuffItem(BattleBuffTabelManager.mBuffType.AddScoreBuff);
    }

    /// <summary>
    /// Unlike Del, this drops every subscriber on the chain and does not touch
    /// BattleBuffTabelManager.
    /// </summary>
    public void ClearScoreAdditionTimingBuffEvent()
    {
        IsScoreAdditionTimingBuffExit = false;
        ScoreAdditionTimingBuffHandle = null;
    }

    /// <summary>
    /// Raises a result one step toward RESULT_PERFECT and caps it there. One below PERFECT becomes
    /// PERFECT, and any value at or above it returns PERFECT.
    /// </summary>
    public uint AttackUpgradeTimingBuff(uint flag) 
    {
        return flag < GameLogic.GameTouchPlay.RESULT_PERFECT ? flag + 1 : GameLogic.GameTouchPlay.RESULT_PERFECT;
    }

    public void AddAttackUpgradeTimingBuffEvent() 
    {
        if (IsAttackUpgradeTimingBuffExit)
        {
            return;
        }
        IsAttackUpgradeTimingBuffExit = true;
        AttackUpgradeTimingBuffHandle += AttackUpgradeTimingBuff;

        BattleBuffTabelManager.Instance.addBuffItem(BattleBuffTabelManager.mBuffType.AttackUpgradeBuff);
    }

    public void DelAttackUpgradeTimingBuffEvent()
    {
        IsAttackUpgradeTimingBuffExit = false;
        AttackUpgradeTimingBuffHandle -= AttackUpgradeTimingBuff;

        BattleBuffTabelManager.Instance.removeBuffItem(BattleBuffTabelManager.mBuffType.AttackUpgradeBuff);
    }

    public void ClearAttackUpgradeTimingBuffEvent()
    {
        IsAttackUpgradeTimingBuffExit = false;
        AttackUpgradeTimingBuffHandle = null;
    }

    /// <summary>
    /// Only logs; a caller that invokes this chain on a miss uses it in place of damage.
    /// </summary>
    public void InvincibleTimingBuff() 
    {
        Debug.Log("Miss了，但处于无敌状态，不会受到伤害");
    }

    public void AddInvincibleTimingBuffEvent() 
    {
        if (IsInvincibleTimingBuffExit)
        {
            return;
        }
        IsInvincibleTimingBuffExit = true;
        InvincibleTimingBuffHandle += InvincibleTimingBuff;

        BattleBuffTabelManager.Instance.addBuffItem(BattleBuffTabelManager.mBuffType.InvincibleBuff);
    }

    public void DelInvincibleTimingBuffEvent()
    {
        IsInvincibleTimingBuffExit = false;
        InvincibleTimingBuffHandle -= InvincibleTimingBuff;

        BattleBuffTabelManager.Instance.removeBuffItem(BattleBuffTabelManager.mBuffType.InvincibleBuff);
    }

    public void ClearInvincibleTimingBuffEvent()
    {
        IsInvincibleTimingBuffExit = false;
        InvincibleTimingBuffHandle = null;
    }
}

/*
 * A lazily created singleton holds three public delegate chains for permanent buffs: a score
 * multiplier, a max-HP increase and a gold multiplier. Each Add method appends the matching
 * built-in handler. Game code invokes the handles, and ClearAllEvent drops all three chains.
 */
using System.Security.Policy;
using UnityEngine;
using FormulaBase;
/// <summary>
/// Buff,道具，词条委托的管理脚本
/// </summary>

public  class ForeverBuffDelegateManager
{
    private static ForeverBuffDelegateManager msinstance;

    #region 关卡分数加成
    public delegate int ScoreAdditionForeverBuffDelegate(int num);
    public ScoreAdditionForeverBuffDelegate ScoreAdditionForeverBuffHandle;    // 声明委托。
    #endregion

    #region 增加人物血量上限
    public delegate void LiftAdditionForeverBuffDelegate();
    public LiftAdditionForeverBuffDelegate LiftAdditionForeverBuffHandle;    // 声明委托。
    #endregion

    #region 金币加成
    public delegate int GoldAdditionForeverBuffDelegate(int num);
    public GoldAdditionForeverBuffDelegate GoldAdditionForeverBuffHandle;    // 声明委托。
    #endregion

    #region 单例
    public static ForeverBuffDelegateManager Instance
    {
        get
        {
            if (null == msinstance)
            {
                msinstance = new ForeverBuffDelegateManager();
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
        ScoreAdditionForeverBuffHandle = null;
        LiftAdditionForeverBuffHandle = null;
        GoldAdditionForeverBuffHandle = null;
    }

    /// <summary>
    /// Adds 10% and truncates: 95 becomes 104.5, then 104.
    /// </summary>
    public int ScoreAdditionForeverBuff(int score) { return (int)(score * 1.10f); }

    /// <summary>
    /// Nothing prevents a second subscription. For a multicast delegate that returns int, the
    /// caller gets the last handler's result, and each handler receives the original score.
    /// </summary>
    public void AddScoreAdditionForeverBuffEvent() 
    {
        ScoreAdditionForeverBuffHandle += ScoreAdditionForeverBuff;
    }


    /// <summary>
    /// Sets BATTLE_HP to 1.2 times the current max HP, so 100 becomes 120, then shows the HP bar as
    /// full. It does nothing when no battle role exists.
    /// </summary>
    public void LiftAdditionForeverBuff() 
    {
        FormulaHost role = BattleRoleAttributeComponent.Instance.GetBattleRole();
        if (role == null)
        {
            return;
        }
        float currHp = BattleRoleAttributeComponent.Instance.GetMaxHp();
        currHp *= 1.20f;
        role.SetDynamicData("BATTLE_HP", currHp);
        FightMenuPanel.Instance.SetHp(1.0f);
    }

    public void AddLiftAdditionForeverBuffEvent() 
    {
        LiftAdditionForeverBuffHandle += LiftAdditionForeverBuff;
    }


    /// <summary>
    /// Doubles the amount: 15 becomes 30.
    /// </summary>
    public int GoldAdditionForeverBuff(int num) 
    {
        return num * 2;
    }

    /// <summary>
    /// Besides attaching the doubling handler, it resets the stage coin addition to 1.0.
    /// </summary>
    public void AddGoldAdditionForeverBuffEvent() 
    {
        GoldAdditionForeverBuffHandle += GoldAdditionForeverBuff;

        StageBattleComponent.Instance.coinAddition = 1.0f;
    }
}

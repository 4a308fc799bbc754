/*
 * Keeps the running tallies of one stage play (score, combos, judgement counts, gold and
 * jump-overs) in a lazily created singleton that gameplay code adds to and result code reads. The
 * score and gold getters fold in skill and buff bonuses, and the score getter changes its answer
 * once StageBattleComponent reports the game ended. InitRankTable must run for the current stage
 * before GetFinalRank, because thresholds left at zero make the first grade check pass.
 * GetScoreLineRates reads the same stage thresholds again and fills a shared six-slot array with
 * per-grade progress.
 */
using UnityEngine;
using System;
using LitJson;

/// <summary>
/// GameKernel
/// </summary>
public class GameKernel
{
    /// <summary>
    /// Created on the first read of Instance; the public constructor still lets code build separate
    /// instances that do not share these counters.
    /// </summary>
    private static GameKernel instance = null;
    public static GameKernel Instance
    {
        get
        {
            if (instance == null)
                instance = new GameKernel();
            return instance;
        }
    }

    public GameKernel() { }

    /// <summary>
    /// Per-play tallies: ResetBattleData zeroes all of them, while InitGameKernel clears only score
    /// and max combo.
    /// </summary>
    private int wholeScore = 0;
    private int maxCombo = 0;
    private int maxPerfectCombo = 0;
    private int wholeCombo = 0;
    private int wholePerfect = 0;
    private int wholeGreat = 0;
    private int wholeBad = 0;
    private int wholeMiss = 0;
    private int wholeHit = 0;
    /// <summary>
    /// While true, AddWholePerfect drops its input, so perfects judged in that state never reach
    /// the rank sum.
    /// </summary>
    public bool ifOnCritical = false;

    /// <summary>
    /// Filled by InitRankTable from stage config and compared against perfects plus jump-overs, not
    /// against score.
    /// </summary>
    private int C_ScoreRankNeed;
    private int B_ScoreRankNeed;
    private int A_ScoreRankNeed;
    private int S_ScoreRankNeed;
    private int SS_ScoreRankNeed;
    private int SSS_ScoreRankNeed;

    public float scoreAddition = 1;

    private int wholeGold = 0;
    private int wholeJumOver = 0;

    public int mTempMaxPerfectCombo = 0;

    public static bool IsLastComboPerfect = false;

    /// <summary>
    /// 初始化战斗过程的数据
    /// </summary>
    public void InitGameKernel()
    {
        // Only score, max combo and the progress array are cleared here; the other counters keep
        // their values until ResetBattleData.
        wholeScore = 0;
        maxCombo = 0;

        // GetScoreLineRates stops writing at the first unfilled grade, so the slots after it keep
        // whatever this loop left.
        for (int i = 0; i < rates.Length; i++)
        {
            rates[i] = 0;
        }
    }

    public void AddWholeGold(int num)
    {
        // The permanent gold buff raises the gold gathered while the stage plays; the result
        // screen adds its own bonus once the stage is over.
        if (ForeverBuffDelegateManager.Instance.GoldAdditionForeverBuffHandle != null && !FormulaBase.StageBattleComponent.Instance.IsGameEnd())
        {
            // The handler's return value replaces the amount; once the game has ended the raw
            // amount is added unchanged.
            num = ForeverBuffDelegateManager.Instance.GoldAdditionForeverBuffHandle(num);
        }
        wholeGold += num;
    }
    public void SetWholeGold(int num) { wholeGold = num; }

    public int GetWholeGold()
    {
        int num = wholeGold;
        // The skill bonus is applied on every read and never stored, so it does not compound: with
        // 100 gold, addGoldPercent 1.5 and addGoldNum 20 this returns 170 while wholeGold stays
        // 100.
        num = Convert.ToInt32(num * SkillProperty.addGoldPercent) + SkillProperty.addGoldNum;
        return num;
    }

    public void AddWholeScore(int num) { wholeScore += num; }
    public void SetWholeScore(int num) { wholeScore = num; }
    public int GetWholeScore()
    {
        // The pet skill's score bonus counts at the result, once the stage is over.
        if (FormulaBase.StageBattleComponent.Instance.IsGameEnd())
        {
            // With 1000 stored and addScorePercentResult 1.2 this returns 1200, while the same
            // call before the game ends returns 1000.
            return Convert.ToInt32(wholeScore * SkillProperty.addScorePercentResult);
        }
        return wholeScore;
    }

    public void AddWholeCombo(int num) { wholeCombo += num; }
    public void SetWholeCombo(int num) { wholeCombo = num; }
    public int GetWholeCombo() { return wholeCombo; }

    public void AddMaxCombo(int num) { maxCombo += num; }
    public void SetMaxCombo(int num) { maxCombo = num; }
    public int GetMaxCombo() { return maxCombo; }

    public void AddWholeJumpOver(int value) { wholeJumOver += value; }
    public void SetWholeJumpOver(int value) { wholeJumOver = value; }
    public int GetWholeJumpOver() { return wholeJumOver; }

    public void AddMaxPerfectCombo(int num) { maxPerfectCombo += num; }
    public void SetMaxPerfectCombo(int num) { maxPerfectCombo = num; }

    public int GetMaxPerfectCombo()
    {
        // A streak of a single perfect is reported as 0; from 2 upward the stored value is
        // returned as is.
        if (maxPerfectCombo == 1)
            return 0;
        else
            return maxPerfectCombo;
    }

    public void AddWholePerfect(int num) 
    {
        if (ifOnCritical)
        {
            return;
        }
        wholePerfect += num; 
    }

    public void SetWholePerfect(int num) { wholePerfect = num; }
    public int GetWholePerfect() { return wholePerfect; }

    public void AddWholeGreat(int num) { wholeGreat += num; }
    public void SetWholeGreat(int num) { wholeGreat = num; }
    public int GetWholeGreat() { return wholeGreat; }

    public void AddWholeBad(int num) { wholeBad += num; }
    public void SetWholeBad(int num) { wholeBad = num; }
    public int GetWholeBad() { return wholeBad; }

    public void AddWholeMiss(int num) { wholeMiss += num; }
    public void SetWholeMissd(int num) { wholeMiss = num; }
    public int GetWholeMiss() { return wholeMiss; }

    public void AddWholeHit(int num) { wholeHit += num; }
    public void SetWholeHit(int num) { wholeHit = num; }
    public int GetWholeHit() { return wholeHit; }

    /// <summary>
    /// 重置本次战斗数据
    /// </summary>
    public void ResetBattleData()
    {
        // Leaves ifOnCritical, scoreAddition, mTempMaxPerfectCombo, the rank thresholds and the
        // rates array untouched.
        wholeScore = 0;
        maxCombo = 0;
        wholeCombo = 0;
        maxPerfectCombo = 0;
        wholePerfect = 0;
        wholeBad = 0;
        wholeMiss = 0;
        wholeHit = 0;
        wholeGold = 0;
        wholeGreat = 0;
        wholeJumOver = 0;
    }

    /// <summary>
    /// 获得本次战斗评级
    /// </summary>
    public string GetFinalRank()
    {
        // Grades are checked from the highest down, so the first threshold met wins: 80 perfects
        // and 15 jump-overs against SS 90 and SSS 100 give a sum of 95 and return "SS".
        if (wholePerfect + wholeJumOver >= SSS_ScoreRankNeed)
        {
            return "SSS";
        }

        if (wholePerfect + wholeJumOver >= SS_ScoreRankNeed)
        {
            return "SS";
        }

        if (wholePerfect + wholeJumOver >= S_ScoreRankNeed)
        {
            return "S";
        }

        if (wholePerfect + wholeJumOver >= A_ScoreRankNeed)
        {
            return "A";
        }

        // B uses the same sum. C_ScoreRankNeed is never consulted, so anything below B is "C".
        if (wholePerfect + wholeJumOver >= B_ScoreRankNeed)
        {
            return "B";
        }

        return "C";
    }

    /// <summary>
    /// 初始化得分对比表
    /// </summary>
    public void InitRankTable()
    {
        // The stage id is read at call time, so this must run after the current stage is set.
        int currentStageId = FormulaBase.StageBattleComponent.Instance.GetCurrentStageId();

        // int.Parse throws FormatException when a config value is not plain integer text, for
        // example a decimal.
        C_ScoreRankNeed = int.Parse(ConfigPool.Instance.GetConfigValue("stage", currentStageId.ToString(), "C_Score").ToString());
        B_ScoreRankNeed = int.Parse(ConfigPool.Instance.GetConfigValue("stage", currentStageId.ToString(), "B_Score").ToString());
        A_ScoreRankNeed = int.Parse(ConfigPool.Instance.GetConfigValue("stage", currentStageId.ToString(), "A_Score").ToString());
        S_ScoreRankNeed = int.Parse(ConfigPool.Instance.GetConfigValue("stage", currentStageId.ToString(), "S_Score").ToString());
        SS_ScoreRankNeed = int.Parse((ConfigPool.Instance.GetConfigValue("stage", currentStageId.ToString(), "SS_Score").ToString()));
        SSS_ScoreRankNeed = int.Parse(ConfigPool.Instance.GetConfigValue("stage", currentStageId.ToString(), "SSS_Score").ToString());
    }


    /// <summary>
    /// GetScoreLineRates hands out this same array on every call, so a caller holding it sees later
    /// calls overwrite it; slots 0 to 5 stand for C, B, A, S, SS and SSS.
    /// </summary>
    float[] rates = new float[6];
    /// <summary>
    /// 评分线几率百分比
    /// </summary>
    public float[] GetScoreLineRates()
    {
        // The thresholds are parsed again on each call instead of reusing InitRankTable's fields,
        // and as floats so the band ratios come out fractional.
        int currentStageId = FormulaBase.StageBattleComponent.Instance.GetCurrentStageId();

        float c_ScoreRankNeed = float.Parse(ConfigPool.Instance.GetConfigValue("stage", currentStageId.ToString(), "C_Score").ToString());
        float b_ScoreRankNeed = float.Parse(ConfigPool.Instance.GetConfigValue("stage", currentStageId.ToString(), "B_Score").ToString());
        float a_ScoreRankNeed = float.Parse(ConfigPool.Instance.GetConfigValue("stage", currentStageId.ToString(), "A_Score").ToString());
        float s_ScoreRankNeed = float.Parse(ConfigPool.Instance.GetConfigValue("stage", currentStageId.ToString(), "S_Score").ToString());
        float ss_ScoreRankNeed = float.Parse(ConfigPool.Instance.GetConfigValue("stage", currentStageId.ToString(), "SS_Score").ToString());
        float sss_ScoreRankNeed = float.Parse(ConfigPool.Instance.GetConfigValue("stage", currentStageId.ToString(), "SSS_Score").ToString());

        // Uses the raw field rather than GetWholeScore, so the result-time skill bonus never moves
        // the bars.
        float tempScore = wholeScore;

        // The test is strictly greater: a score exactly at C takes the else branch, gets 1 there
        // and returns without touching later slots.
        if (tempScore - c_ScoreRankNeed > 0)
        {
            tempScore -= c_ScoreRankNeed;
            rates[0] = 1;
        }
        else
        {
            //计算所占百分比
            rates[0] = (tempScore) / (c_ScoreRankNeed);
            Debug.LogWarning("rates[0]:" + rates[0]);
            return rates;
        }

        // Turns the cumulative B threshold into the width of the C-to-B band, matching tempScore,
        // which now holds only the score above C.
        b_ScoreRankNeed -= c_ScoreRankNeed;
        if (tempScore - b_ScoreRankNeed > 0)
        {
            tempScore -= b_ScoreRankNeed;
            rates[1] = 1;
        }
        else
        {
            rates[1] = (tempScore) / (b_ScoreRankNeed);
            Debug.LogWarning("rates[1]:" + rates[1]);
            return rates;
        }

        // After these two subtractions a holds A minus B, since b already holds B minus C, and
        // each later block likewise turns its threshold into the gap to the previous grade. With C
        // 100, B 300, A 600 and score 450: 350 remains after C, 150 after the 200-wide B band, and
        // rates[2] becomes 150/300 = 0.5.
        a_ScoreRankNeed -= b_ScoreRankNeed;
        a_ScoreRankNeed -= c_ScoreRankNeed;
        if (tempScore - a_ScoreRankNeed > 0)
        {
            tempScore -= a_ScoreRankNeed;
            rates[2] = 1;
        }
        else
        {
            // A zero-width band (two equal thresholds) makes this float division give infinity or
            // NaN instead of throwing.
            rates[2] = (tempScore) / (a_ScoreRankNeed);
            Debug.LogWarning("rates[2]:" + rates[2]);
            return rates;
        }

        s_ScoreRankNeed -= a_ScoreRankNeed;
        s_ScoreRankNeed -= b_ScoreRankNeed;
        s_ScoreRankNeed -= c_ScoreRankNeed;
        if (tempScore - s_ScoreRankNeed > 0)
        {
            tempScore -= s_ScoreRankNeed;
            rates[3] = 1;
        }
        else
        {
            rates[3] = (tempScore) / (s_ScoreRankNeed);
            Debug.LogWarning("rates[3]:" + rates[3]);
            return rates;
        }

        ss_ScoreRankNeed -= s_ScoreRankNeed;
        ss_ScoreRankNeed -= a_ScoreRankNeed;
        ss_ScoreRankNeed -= b_ScoreRankNeed;
        ss_ScoreRankNeed -= c_ScoreRankNeed;
        if (tempScore - ss_ScoreRankNeed > 0)
        {
            tempScore -= ss_ScoreRankNeed;
            rates[4] = 1;
        }
        else
        {
            rates[4] = (tempScore) / (ss_ScoreRankNeed);
            Debug.LogWarning("rates[4]:" + rates[4]);
            return rates;
        }

        // The SSS band becomes SSS minus SS; a score above SSS fills all six slots with 1 and any
        // surplus is dropped.
        sss_ScoreRankNeed -= ss_ScoreRankNeed;
        sss_ScoreRankNeed -= s_ScoreRankNeed;
        sss_ScoreRankNeed -= a_ScoreRankNeed;
        sss_ScoreRankNeed -= b_ScoreRankNeed;
        sss_ScoreRankNeed -= c_ScoreRankNeed;
        if (tempScore - sss_ScoreRankNeed > 0)
        {
            tempScore -= sss_ScoreRankNeed;
            rates[5] = 1;
        }
        else
        {
            rates[5] = (tempScore) / (sss_ScoreRankNeed);
            Debug.LogWarning("rates[5]:" + rates[5]);
            return rates;
        }

        // Reached only when the score exceeds the SSS threshold.
        return rates;
    }
}

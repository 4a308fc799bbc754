//基础技能属性

public class SkillProperty  //加成属性
{
    //  技能部分类型 （连击，击杀值变化，tap次数，刺击次数变化，转动速度比例）
    //特殊的技能
    //1,怪物被吓跑
    public static bool isMissToPerfec;
    //2段后
    public static bool isGREATToPerfec;
    //3,超越的都是完美
    public static bool isAllToJUMPOVER;
    //4,奖励金额增加X%
    public static double addGoldPercent = 1.0;
    //5,增加光粉获取次数
    public static int addGoldNum;
    // 6,分数奖励增加X%（效果在结算时生效）
    public static double addScorePercentResult = 1.0;
    //7,计分方式改变为X（本局生效）
    public static double addScorePercent = 1.0;
    //8,增加血量(多少)
    public static int addBloodMaxNum = 0;
    //9,增加血量(百分比)
    public static float addBloodMaxPercent = 1f;
    //10,增加攻击(多少)
    public static int addAttackNum = 0;
    //11,增加攻击(百分比)
    public static float addAttackPercent = 1.0f;


    /// <summary>
    /// Sets every modifier back to neutral: flags false, counts 0, multipliers 1.0. SkillManager
    /// calls this at fight start after removing old skills, and SkillInfo.remove restores the same
    /// values one type at a time.
    /// </summary>
    public static void onInit()
    {
        isMissToPerfec = false;
        isGREATToPerfec = false;
        isAllToJUMPOVER = false; ;
        addGoldPercent = 1.0;
        addGoldNum = 0;
        addScorePercentResult = 1.0;
        addScorePercent = 1.0;
        addBloodMaxNum = 0;
        addBloodMaxPercent = 1f;
        addAttackNum = 0;
        addAttackPercent = 1.0f;
    }
}

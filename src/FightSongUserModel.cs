/*
 * Holds one user's world task state in the table named by TABLE. It stores the user name and
 * nickname, task id, four flags, four integer reward and item fields, and three dates for
 * protection start, end and last harvest. write puts every property under a key of its own name,
 * and readFields reads the same fourteen keys back after the base class handles its own fields.
 */
using UnityEngine;
using cn.bmob.io;
/// <summary>
/// 世界任务用户信息
/// </summary>
public class FightSongUserModel : BmobTable
{
    public const string TABLE = "FightSongUser";

    public string userName { get; set; }
    public string userNick { get; set; }

    public BmobInt id { get; set; }//世界任务的id号
    public BmobBoolean isPass { get; set; }//是否通过
    public BmobBoolean isOccupy { get; set; }//是否被占用
    public BmobBoolean isRobbed { get; set; }//当前假想敌是否被抢夺过，这关完成方能再次被抢夺
    /// <summary>
    /// awardAble has no field comment. It is declared with the flags, but both methods write and
    /// read it after goodsId.
    /// </summary>
    public BmobBoolean awardAble { get; set; }

    public BmobInt award { get; set; }//完成奖励
    public BmobInt roundAward { get; set; }//单回合每秒累积奖励
    /// <summary>
    /// awardLimit is only a stored cap; no accumulation of roundAward against it happens in this
    /// class.
    /// </summary>
    public BmobInt awardLimit { get; set; }//单回合累积奖励金币总数上限
    public BmobInt goodsId { get; set; }//protecting Object Id

    public BmobDate beginTime { get; set; }     //保护时间
    public BmobDate endTime { get; set; }       //结束时间
    public BmobDate lastTime { get; set; }      //最后一次收获时间

    public override void write(BmobOutput output, bool all)
    {
        base.write(output, all);

        output.Put("userName", userName);
        output.Put("userNick", userNick);

        output.Put<int>("id", id);
        output.Put<bool>("isPass", isPass);
        output.Put<bool>("isOccupy", isOccupy);
        output.Put<bool>("isRobbed", isRobbed);
        output.Put<int>("award", award);
        output.Put<int>("roundAward", roundAward);
        output.Put<int>("awardLimit", awardLimit);
        output.Put<int>("goodsId", goodsId);
        output.Put<bool>("awardAble", awardAble);
        output.Put("beginTime", beginTime);
        output.Put("endTime", endTime);
        output.Put("lastTime", lastTime);
    }
    public override void readFields(BmobInput input)
    {
        base.readFields(input);

        userName = input.getString("userName");
        userNick = input.getString("userNick");

        id = input.getInt("id");
        isPass = input.getBoolean("isPass");
        isOccupy = input.getBoolean("isOccupy");
        isRobbed = input.getBoolean("isRobbed");
        award = input.getInt("award");
        roundAward = input.getInt("roundAward");
        awardLimit = input.getInt("awardLimit");
        goodsId = input.getInt("goodsId");
        awardAble = input.getBoolean("awardAble");
        beginTime = input.getDate("beginTime");
        endTime = input.getDate("endTime");
        lastTime = input.getDate("lastTime");
    }
}

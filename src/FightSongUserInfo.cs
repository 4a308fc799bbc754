/*
 * Holds the player's own record for one battlefield stage, with pass, seizure and rob flags, award
 * counters and three gift-pack times, and maps it to and from FightSongUserModel. GetInfoByModel
 * unwraps a stored row, TranToModel builds a row tagged with the logged-in player's name, and Copy
 * gives an independent duplicate. All three return null for null input.
 */
using UnityEngine;
using System;

/// <summary>
/// 战场用户关卡信息
/// </summary>
public class FightSongUserInfo
{
    public int id{ get; set;}
    /// <summary>
    /// 关卡上次是否通关
    /// </summary>
    public bool isPass { get; set; }
    /// <summary>
    /// 是否被夺取
    /// </summary>
    public bool isOccupy { get; set; }
    /// <summary>
    /// 是否被抢夺
    /// </summary>
    public bool isRobbed { get; set; }
    /// <summary>
    /// 奖励数量
    /// </summary>
    public int awardCount { get; set; }
    /// <summary>
    /// 预计累计收益
    /// </summary>
    public int roundAward { get; set; }
    /// <summary>
    /// 累计收益上限
    /// </summary>
    public int awardLimit { get; set; }
    /// <summary>
    /// 自动收益礼包ID
    /// </summary>
    public int goodsId { get; set; }
    /// <summary>
    /// 礼包使用开始时间
    /// </summary>
    public DateTime beginTime { get; set; }
    /// <summary>
    /// 礼包结束时间
    /// </summary>
    public DateTime endTime { get; set; }
    /// <summary>
    /// 上次收益领取时间
    /// </summary>
    public DateTime lastTime { get; set; }
    /// <summary>
    /// A time that the row does not hold stays DateTime.MinValue in the result.
    /// </summary>
    public static FightSongUserInfo GetInfoByModel(FightSongUserModel model)
    {
        if (model != null)
        {
            // The row calls the count field award while this class calls it awardCount. Each
            // number is parsed from its text, so a value that is not an int throws FormatException
            // or OverflowException. Only the three times are null-checked; the flags and numbers
            // must be present on the row.
            return new FightSongUserInfo
            {
                id = int.Parse(model.id.ToString()),
                isPass = model.isPass.Get(),
                isOccupy = model.isOccupy.Get(),
                isRobbed = model.isRobbed.Get(),
                awardCount = int.Parse(model.award.ToString()),
                roundAward = int.Parse(model.roundAward.ToString()),
                awardLimit = int.Parse(model.awardLimit.ToString()),
                goodsId = int.Parse(model.goodsId.ToString()),
                beginTime = model.beginTime == null ? DateTime.MinValue : AlvadexTool.Util.GetDateTime(model.beginTime.iso),
                endTime = model.endTime == null ? DateTime.MinValue : AlvadexTool.Util.GetDateTime(model.endTime.iso),
                lastTime = model.lastTime == null ? DateTime.MinValue : AlvadexTool.Util.GetDateTime(model.lastTime.iso),
            };
        }
        return null;
    }

    /// <summary>
    /// LoginManager.Instance.userInfo must be set before this is called, because the row's userName
    /// comes from the logged-in player and not from info.
    /// </summary>
    public static FightSongUserModel TranToModel(FightSongUserInfo info)
    {
        if (info == null)
        {
            return null;
        }
        // awardAble is set to false on every row built here, and a time that GetInfoByModel left
        // as DateTime.MinValue is written back unchanged as MinValue.
        return new FightSongUserModel
        {
            id = info.id,
            userName = LoginManager.Instance.userInfo.userName,
            isPass = info.isPass,
            isOccupy = info.isOccupy,
            isRobbed = info.isRobbed,
            award = info.awardCount,
            roundAward = info.roundAward,
            awardLimit = info.awardLimit,
            goodsId = info.goodsId,
            awardAble = new cn.bmob.io.BmobBoolean(false),
            beginTime = info.beginTime,
            endTime = info.endTime,
            lastTime = info.lastTime,
        };
    }

    /// <summary>
    /// Copies every field, including awardLimit and the three times.
    /// </summary>
    public static FightSongUserInfo Copy(FightSongUserInfo info)
    {
        if (info != null)
        {
            return new FightSongUserInfo
            {
                id = info.id,
                isPass = info.isPass,
                isOccupy = info.isOccupy,
                isRobbed = info.isRobbed,
                awardCount = info.awardCount,
                roundAward = info.roundAward,
                awardLimit = info.awardLimit,
                goodsId = info.goodsId,
                beginTime = info.beginTime,
                endTime = info.endTime,
                lastTime = info.lastTime,
            };
        }
        return null;
    }
}

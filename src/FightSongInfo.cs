/*
 * Holds one battlefield song slot, with its occupier's name and nickname, the role and equipment
 * chosen, an occupied flag, a top score and an occupation time, and converts it to and from
 * FightSongModel. GetInfoByModel unwraps the row's numbers, flag and time into plain values,
 * TranToModel builds a new row from an info, and Copy gives a separate instance. Each of the three
 * returns null when handed null.
 */
using UnityEngine;
using System;

/// <summary>
/// 战场歌曲
/// </summary>
public class FightSongInfo
{
    public int id{ get; set;}
    /// <summary>
    /// 攻占用户
    /// </summary>
    public string userName { get; set; }
    /// <summary>
    /// 用户昵称
    /// </summary>
    public string userNick { get; set; }
    /// <summary>
    /// 就穿配置的角色
    /// </summary>
    public int roleId { get; set; }
    /// <summary>
    /// 配置的装备
    /// </summary>
    public int equipId { get; set; }
    /// <summary>
    /// 占领标记
    /// </summary>
    public bool isOccupy { get; set; }
    /// <summary>
    /// 最高分数
    /// </summary>
    public int score { get; set; }
    /// <summary>
    /// 占领时间
    /// </summary>
    public DateTime beginTime { get; set; }

    public static FightSongInfo GetInfoByModel(FightSongModel model)
    {
        if (model != null)
        {
            // Each number is read through its text form and int.Parse, so a value that is not a
            // whole number in int range throws FormatException or OverflowException and no object
            // is returned; beginTime must be present on the row, because its iso text is read
            // without a null check.
            return new FightSongInfo
            {
                id = int.Parse(model.id.ToString()),
                userName = model.userName,
                userNick = model.userNick,
                roleId = int.Parse(model.roleId.ToString()),
                equipId = int.Parse(model.equipId.ToString()),
                isOccupy = model.isOccupy.Get(),
                score = int.Parse(model.score.ToString()),
                beginTime = AlvadexTool.Util.GetDateTime(model.beginTime.iso),
            };
        }
        return null;
    }

    public static FightSongModel TranToModel(FightSongInfo info)
    {
        if (info == null)
        {
            return null;
        }
        return new FightSongModel
        {
            id = info.id,
            userName = info.userName,
            userNick = info.userNick,
            roleId = info.roleId,
            equipId = info.equipId,
            isOccupy = info.isOccupy,
            score = info.score,
            beginTime = DateTime.Now,
        };
    }

    /// <summary>
    /// Field-by-field copy in which every member is a value type or an immutable string, so the
    /// result shares no changeable state with info.
    /// </summary>
    public static FightSongInfo Copy(FightSongInfo info)
    {
        if (info != null)
        {
            return new FightSongInfo
            {
                id = info.id,
                userName = info.userName,
                userNick= info.userNick,
                roleId = info.roleId,
                equipId = info.equipId,
                isOccupy = info.isOccupy,
                score = info.score,
                beginTime = info.beginTime,
            };
        }
        return null;
    }
}

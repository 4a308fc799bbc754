/*
 * Records one user's state for one song in SongUnlockInfo: the song id and name, the owner's
 * userName, and two flags, isDownloaded and isAward. Both flags are kept as BmobBoolean.
 */
using System;

using cn.bmob.api;
using cn.bmob.io;

public class SongModel : BmobTable
{
    public const string TABLE = "SongUnlockInfo";


    //曲谱的id

    public BmobInt id { get; set; }

    //简谱名字

    public string songName { get; set; }

    //角色对应用户

    public string userName { get; set; }

    //解锁状态

    public BmobBoolean isDownloaded { get; set; }

    //奖励标志位
    public BmobBoolean isAward { get; set; }


    /// <summary>
    /// Writes the base fields, then the five columns; readFields mirrors this with getInt,
    /// getString and getBoolean on the same keys.
    /// </summary>
    public override void write(BmobOutput output, Boolean all)
    {
        base.write(output, all);
        output.Put("id", id);
        output.Put("songName", songName);
        output.Put("userName", userName);
        output.Put("isDownloaded", isDownloaded);
        output.Put("isAward", isAward);
    }

    public override void readFields(BmobInput input)
    {
        base.readFields(input);
        this.id = input.getInt("id");
        this.songName = input.getString("songName");
        this.userName = input.getString("userName");
        this.isDownloaded = input.getBoolean("isDownloaded");
        this.isAward = input.getBoolean("isAward");
    }
}

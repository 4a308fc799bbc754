/*
 * Keeps a user's result on one song in SongUserInfo: the song id, the personal best score in
 * userRecord and three separate star flags.
 */
using System;

using cn.bmob.api;
using cn.bmob.io;

public class SongUserModel : BmobTable
{
    public const string TABLE = "SongUserInfo";


    //角色对应用户

    public string userName { get; set; }

    //曲谱对应id

    public BmobInt id { get; set; }

    //个人最高纪录

    public BmobInt userRecord { get; set; }

    //星星状态

    public BmobBoolean levelStar1 { get; set; }
    public BmobBoolean levelStar2 { get; set; }
    public BmobBoolean levelStar3 { get; set; }

    /// <summary>
    /// All three star flags are sent on every call, since write puts each property unconditionally,
    /// even when only one of them changed.
    /// </summary>
    public override void write(BmobOutput output, Boolean all)
    {
        base.write(output, all);
        output.Put("userName", userName);
        output.Put("id", id);
        output.Put("userRecord", userRecord);
        output.Put("levelStar1", levelStar1);
        output.Put("levelStar2", levelStar2);
        output.Put("levelStar3", levelStar3);
    }

    /// <summary>
    /// Reads the star flags back with getBoolean under the keys levelStar1, levelStar2 and
    /// levelStar3.
    /// </summary>
    public override void readFields(BmobInput input)
    {
        base.readFields(input);
        this.userName = input.getString("userName");
        this.id = input.getInt("id");
        this.userRecord = input.getInt("userRecord");
        this.levelStar1 = input.getBoolean("levelStar1");
        this.levelStar2 = input.getBoolean("levelStar2");
        this.levelStar3 = input.getBoolean("levelStar3");
    }
}

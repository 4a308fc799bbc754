/*
 * Tracks sign-in dates for one user in SignInInfo: the first and most recent sign-in times, plus
 * the last time physical strength was claimed. All three are held as BmobDate values.
 */
using System;

using cn.bmob.api;
using cn.bmob.io;

public class SignInModel : BmobTable
{
    public const string TABLE = "SignInInfo";

    //用户名

    public string userName { get; set; }

    //首次签到时间

    public BmobDate signFirstTime { get; set; }

    //上次签到时间

    public BmobDate signLastTime { get; set; }

    //上次领取体力时间

    public BmobDate lastGetPhysicTime { get; set; }


    public override void write(BmobOutput output, Boolean all)
    {
        base.write(output, all);
        output.Put("userName", userName);
        output.Put("signFirstTime", signFirstTime);
        output.Put("signLastTime", signLastTime);
        output.Put("lastGetPhysicTime", lastGetPhysicTime);
    }

    /// <summary>
    /// Each date is read back into a BmobDate under the key write stored it with; the base fields
    /// come first, as in write.
    /// </summary>
    public override void readFields(BmobInput input)
    {
        base.readFields(input);
        this.userName = input.getString("userName");
        this.signFirstTime = input.getDate("signFirstTime");
        this.signLastTime = input.getDate("signLastTime");
        this.lastGetPhysicTime = input.getDate("lastGetPhysicTime");
    }
}

/*
 * Maps one login-log row to and from the Bmob table named by TABLE through paired write and
 * readFields overrides. The row holds a user name, a count of login days and the last login time.
 */
using System;

using cn.bmob.api;
using cn.bmob.io;

public class LoginLogModel : BmobTable
{
    public const string TABLE = "LoginLogInfo";

    //登录用户名

    public string userName { get; set; }

    //登录天数

    public BmobInt loginDays { get; set; }

    //上次登录时间

    public BmobDate lastLoginTime { get; set; }

    /// <summary>
    /// Calls the base write first so inherited columns are emitted. It then adds each property
    /// under the same key that readFields later looks up.
    /// </summary>
    public override void write(BmobOutput output, Boolean all)
    {
        base.write(output, all);
        output.Put("userName", userName);
        output.Put("loginDays", loginDays);
        output.Put("lastLoginTime", lastLoginTime);
    }

    public override void readFields(BmobInput input)
    {
        base.readFields(input);
        this.userName = input.getString("userName");
        this.loginDays = input.getInt("loginDays");
        this.lastLoginTime = input.getDate("lastLoginTime");
    }
}

/*
 * Holds per-module settings in SignInTime: a module string, a start time for showing a red-dot
 * mark and a bShow flag. write and readFields map these to Bmob fields.
 */
using System;

using cn.bmob.api;
using cn.bmob.io;

public class SignInTimeModel : BmobTable
{
    public const string TABLE = "SignInTime";


    //模块类型

    public string module { get; set; }

    //红点标志开始时间

    public BmobDate showTime { get; set; }
    
    //状态
    public BmobBoolean bShow { get; set; }

    /// <summary>
    /// bShow is put before showTime here but read after it; the order makes no difference because
    /// fields are matched by key.
    /// </summary>
    public override void write(BmobOutput output, Boolean all)
    {
        base.write(output, all);
        output.Put("module", module);
        output.Put("bShow", bShow);
        output.Put("showTime", showTime);
    }

    public override void readFields(BmobInput input)
    {
        base.readFields(input);
        this.module = input.getString("module");
        this.showTime = input.getDate("showTime");
        this.bShow = input.getBoolean("bShow");
    }
}

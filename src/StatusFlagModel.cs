/*
 * Holds a named status flag in StatusFlag: an id, a minimum supported version string and a
 * standalone-or-online status code.
 */
using System;

using cn.bmob.api;
using cn.bmob.io;

public class StatusFlagModel : BmobTable
{
    public const string TABLE = "StatusFlag";

    //ID

    public int id { get; set; }

    //最低支持版本

    public string version { get; set; }

    //单机、联网状态

    public BmobInt status { get; set; }

    //状态标志名

    public string flagName { get; set; }

    public override void write(BmobOutput output, Boolean all)
    {
        base.write(output, all);
        output.Put("id", id);
        output.Put("version", version);
        output.Put("status", status);
        output.Put("flagName", flagName);
    }

    public override void readFields(BmobInput input)
    {
        base.readFields(input);
        // id is a plain int, so the BmobInt read from the input is converted to text and then
        // parsed back into an int.
        this.id = int.Parse(input.getInt("id").ToString());
        this.status = input.getInt("status");
        this.version = input.getString("version");
        this.flagName = input.getString("flagName");
    }
}

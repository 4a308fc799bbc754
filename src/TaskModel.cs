/*
 * Records one task's status for one user in TaskInfo. Unlike most models here, its id is a string
 * and is read back with getString.
 */
using System;

using cn.bmob.api;
using cn.bmob.io;

public class TaskModel : BmobTable
{
    public const string TABLE = "TaskInfo";

    //任务完成者名字

    public string userName { get; set; }

    //任务id

    public string id { get; set; }

    //任务状态

    public BmobInt status { get; set; }

    public override void write(BmobOutput output, Boolean all)
    {
        base.write(output, all);
        output.Put("userName", userName);
        output.Put("id", id);
        output.Put("status", status);
    }

    /// <summary>
    /// Restores the base fields, then userName, the string id and the integer status, each under
    /// the key write used.
    /// </summary>
    public override void readFields(BmobInput input)
    {
        base.readFields(input);
        this.userName = input.getString("userName");
        this.id = input.getString("id");
        this.status = input.getInt("status");
    }
}

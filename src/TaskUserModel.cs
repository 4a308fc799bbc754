/*
 * Stores a player's current task in UserTask: the userName, the in-progress task id as a string,
 * the player's nick and an integer status for that task.
 */
using System;

using cn.bmob.api;
using cn.bmob.io;

public class TaskUserModel : BmobTable
{
    public const string TABLE = "UserTask";

    //玩家名字

    public string userName { get; set; }

    //进行中的任务ID

    public string curTaskId { get; set; }

    //玩家昵称

    public string nick { get; set; }

    //当前任务完成情况

    public BmobInt status { get; set; }

    public override void write(BmobOutput output, Boolean all)
    {
        base.write(output, all);
        output.Put("userName", userName);
        output.Put("curTaskId", curTaskId);
        output.Put("nick", nick);
        output.Put("status", status);
    }

    /// <summary>
    /// curTaskId is read as a string, matching the type of the curTaskId that UserModel also
    /// carries.
    /// </summary>
    public override void readFields(BmobInput input)
    {
        base.readFields(input);
        this.userName = input.getString("userName");
        this.curTaskId = input.getString("curTaskId");
        this.nick = input.getString("nick");
        this.status = input.getInt("status");
    }
}

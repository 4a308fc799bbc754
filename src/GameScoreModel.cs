/*
 * Stores one battle task score for a user in the table named by TABLE, keeping the user name,
 * nickname and an integer score. write and readFields use the same three keys after the base class
 * processes its own fields.
 */
using UnityEngine;
using cn.bmob.io;
/// <summary> 战斗任务得分
/// </summary>
public class GameScoreModel : BmobTable
{

    public const string TABLE = "GameScore";

    public string userName { get; set; }
    public string userNick { get; set; }
    public BmobInt score { get; set; }

    public override void write(BmobOutput output, bool all)
    {
        base.write(output, all);

        output.Put("userName", userName);
        output.Put("userNick", userNick);
        output.Put<int>("score", score);
    }
    public override void readFields(BmobInput input)
    {
        base.readFields(input);

        userName = input.getString("userName");
        userNick = input.getString("userNick");
        score = input.getInt("score");
    }
}

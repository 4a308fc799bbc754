/*
 * Stores one user's weekly high score for one id in UserWeekHighScore, together with the user's
 * name and nick and the date the score was recorded.
 */
using System;

using cn.bmob.api;
using cn.bmob.io;

public class UserWeekHighScoreModel : BmobTable
{
    public const string TABLE = "UserWeekHighScore";


    public string userName { get; set; }
    public string userNick { get; set; }
    public BmobInt id { get; set; }
    public BmobInt weekHighScore { get; set; }
    public BmobDate recordDate { get; set; }
    /// <summary>
    /// recordDate is written before weekHighScore but read after it; keyed access means that order
    /// makes no difference.
    /// </summary>
    public override void write(BmobOutput output, Boolean all)
    {
        base.write(output, all);
        output.Put("userName", userName);
        output.Put("userNick", userNick);
        output.Put("id", id);
        output.Put("recordDate", recordDate);
        output.Put("weekHighScore", weekHighScore);
    }

    public override void readFields(BmobInput input)
    {
        base.readFields(input);
        this.userName = input.getString("userName");
        this.userNick = input.getString("userNick");
        this.id = input.getInt("id");
        this.weekHighScore = input.getInt("weekHighScore");
        this.recordDate = input.getDate("recordDate");
    }
}

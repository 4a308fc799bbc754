/*
 * Builds a plain record of id, weekly high score and record date from a week high score model, and
 * returns null when the model is null.
 */
using System;
using AlvadexTool;

public class UserWeekHighScoreInfo
{
    public int id
    {
        get;
        set;
    }

    public int weekHighScore
    {
        get;
        set;
    }

    public DateTime recordDate
    {
        get;
        set;
    }

    public static UserWeekHighScoreInfo GetInfoByModel(UserWeekHighScoreModel model)
    {
        UserWeekHighScoreInfo result;
        if (model != null)
        {
            // Id and score are turned to text and parsed back to int, so a value whose text isn't
            // an integer throws; the date comes from the model's iso field via Util.GetDateTime.
            result = new UserWeekHighScoreInfo
            {
                id = int.Parse(model.id.ToString()),
                weekHighScore = int.Parse(model.weekHighScore.ToString()),
                recordDate = Util.GetDateTime(model.recordDate.iso)
            };
        }
        else
        {
            result = null;
        }
        return result;
    }
}

/*
 * Holds a player's first sign-in time, latest sign-in time and last stamina claim time, each
 * parsed from the iso text of a SignInModel row; a null row gives null.
 */
using System;

public class SignInInfo
{
    /// <summary>
    /// 玩家初始签到时间
    /// </summary>
    public DateTime signFirstTime { get; set; }
    /// <summary>
    /// 玩家签到时间
    /// </summary>
    public DateTime signLastTime { get; set; }
    /// <summary>
    /// 上次领取体力的时间
    /// </summary>
    public DateTime lastGetPhysicTime { get; set; }

    public static SignInInfo GetInfoByModel(SignInModel model)
    {
        if (model != null)
        {
            // The three times are read without a null check, so the row must hold each of them.
            return new SignInInfo
            {
                signFirstTime = AlvadexTool.Util.GetDateTime(model.signFirstTime.iso),
                signLastTime = AlvadexTool.Util.GetDateTime(model.signLastTime.iso),
                lastGetPhysicTime = AlvadexTool.Util.GetDateTime(model.lastGetPhysicTime.iso),
            };
        }
        return null;
    }
}

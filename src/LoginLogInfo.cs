/*
 * Carries a player's login-day count and last login time, parsed from a LoginLogModel row; a null
 * row gives null, and a day count that is not an int throws.
 */
using System;

public class LoginLogInfo
{
    public int loginDays { get; set; }
    public DateTime lastLoginTime { get; set; }
    public static LoginLogInfo GetInfoByModel(LoginLogModel model)
    {
        if (model != null)
        {
            return new LoginLogInfo
            {
                loginDays = int.Parse(model.loginDays.ToString()),
                lastLoginTime = AlvadexTool.Util.GetDateTime(model.lastLoginTime.iso),
            };
        }
        return null;
    }
}

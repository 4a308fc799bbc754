/*
 * Holds a countdown expiry time, a show flag and a module name read from a SignInTimeModel row; a
 * null row gives null, and showTime must be present on the row.
 */
using System;

public class SignInTimeInfo
{
    /// <summary>
    /// 倒计时到期时间
    /// </summary>
    public DateTime showTime { get; set; }
    /// <summary>
    /// 显示活动标志
    /// </summary>
    public bool bShow { get; set; }
    /// <summary>
    /// 模块标志
    /// </summary>
    public string module { get; set; }

    public static SignInTimeInfo GetInfoByModel(SignInTimeModel model)
    {
        if (model != null)
        {
            return new SignInTimeInfo
            {
                module = model.module,
                showTime = AlvadexTool.Util.GetDateTime(model.showTime.iso),
                bShow = model.bShow.Get(),
            };
        }
        return null;
    }
}

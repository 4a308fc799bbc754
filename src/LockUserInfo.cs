/*
 * Describes an account lock, with the locked player's name, the start and end times and a
 * permanent flag, read from a LockUserModel row; a null row gives null.
 */
using System;

public class LockUserInfo
{
    /// <summary>
    /// 封停玩家
    /// </summary>
    public string userName { get; set; }
    /// <summary>
    /// 封停起始时间
    /// </summary>
    public DateTime lockBeginTime { get; set; }
    /// <summary>
    /// 封停终止时间
    /// </summary>
    public DateTime lockEndTime { get; set; }
    /// <summary>
    /// 是否永久封停
    /// </summary>
    public bool isPermanent { get; set; }

    public static LockUserInfo GetInfoByModel(LockUserModel model)
    {
        if (model != null)
        {
            // Both lock times are parsed from their iso text without a null check, so the row must
            // hold each of them.
            return new LockUserInfo
            {
                userName = model.userName,
                lockBeginTime = AlvadexTool.Util.GetDateTime(model.lockBeginTime.iso),
                lockEndTime = AlvadexTool.Util.GetDateTime(model.lockEndTime.iso),
                isPermanent = model.isPermanent.Get(),
            };
        }
        return null;
    }
}

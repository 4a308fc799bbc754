/*
 * Records which mail a player holds and when it was obtained, read from an EmailUserModel row
 * whose time is parsed from its iso text; a null row gives null.
 */
using System;

public class MailUserInfo
{
    public string objectId { get; set; }
    /// <summary>
    /// 拥有时间
    /// </summary>
    public DateTime  dateTime { get; set; }

    public static MailUserInfo GetInfoByModel(EmailUserModel model)
    {
        if (model != null)
        {
            return new MailUserInfo
            {
                objectId = model.objectId,
                dateTime = AlvadexTool.Util.GetDateTime(model.dateTime.iso),
            };
        }
        return null;
    }
}

/*
 * A mail as seen by one receiver, with read, used and system flags and five attachment slots. It
 * is built either from an EmailUserModel2 or from an EmailInfo template through
 * GetEmailUserInfobyEmailInfo. TransformToModel turns it back into an EmailUserModel2.
 */
using UnityEngine;
using AlvadexTool;
using System;
public class EmailUserInfo {

    public string objectId;
    public string title;
    public string addresser;
    /// <summary>
    /// For system mail built from a template, this holds the template's objectId rather than a user
    /// id.
    /// </summary>
    public string addresserId;
    public string receiver;
    public int sendCondition;
    public int specialIndex;
    public DateTime endDate;
    public DateTime sendDate;

    public string content;

    public bool isSystemEmail;
    /// <summary>
    /// isReaded and isUsed start false for template copies, and TransformToModel writes both back.
    /// </summary>
    public bool isReaded;
    public bool isUsed;

    public int id1;
    public int amount1;
    public int id2;
    public int amount2;
    public int id3;
    public int amount3;
    public int id4;
    public int amount4;
    public int id5;
    public int amount5;

    public EmailUserInfo()
    { }

    /// <summary>
    /// Null in gives null out. Every id/amount pair and both int fields must parse as Int32, the
    /// three flags come from Get(), and both dates must be present.
    /// </summary>
    public static EmailUserInfo GetInfoByModel(EmailUserModel2 model)
    {
        if (model != null)
        {
            return new EmailUserInfo()
            {
                objectId = model.objectId,
                title = model.title,
                addresser = model.addresser,
                addresserId = model.addresserId,
                receiver = model.receiver,
                sendCondition = int.Parse(model.sendCondition.ToString()),
                specialIndex = int.Parse(model.specialIndex.ToString()),
                endDate = AlvadexTool.Util.GetDateTime(model.endDate.iso),
                sendDate = AlvadexTool.Util.GetDateTime(model.sendDate.iso),
                content = model.content,
                isSystemEmail = model.isSystemEmail.Get(),
                isReaded = model.isReaded.Get(),
                isUsed = model.isUsed.Get(),
                id1 = int.Parse(model.id1.ToString()),
                amount1 = int.Parse(model.amount1.ToString()),
                id2 = int.Parse(model.id2.ToString()),
                amount2 = int.Parse(model.amount2.ToString()),
                id3 = int.Parse(model.id3.ToString()),
                amount3 = int.Parse(model.amount3.ToString()),
                id4 = int.Parse(model.id4.ToString()),
                amount4 = int.Parse(model.amount4.ToString()),
                id5 = int.Parse(model.id5.ToString()),
                amount5 = int.Parse(model.amount5.ToString())
            };
        }
        return null;
    }

    /// <summary>
    /// Makes a system mail from a template for the logged-in user, so
    /// LoginManager.Instance.userInfo must already be set. emailInfo must not be null.
    /// </summary>
    public static EmailUserInfo GetEmailUserInfobyEmailInfo( EmailInfo emailInfo)
    {
        EmailUserInfo emailUserInfo = new EmailUserInfo();

        emailUserInfo = new EmailUserInfo();
        emailUserInfo.isUsed = false;
        emailUserInfo.title = emailInfo.title;
        // The fixed sender "system" and isSystemEmail set to true mark the copy as system mail,
        // whatever addresser the template has.
        emailUserInfo.addresser = "system";
        emailUserInfo.addresserId = emailInfo.objectId;
        emailUserInfo.receiver = LoginManager.Instance.userInfo.userName;
        // sendCondition 1 and specialIndex 0 are fixed here rather than taken from the template.
        emailUserInfo.sendCondition = 1;
        emailUserInfo.specialIndex = 0;
        // Expiry is seven days after local now, so a copy made at noon expires at noon a week
        // later. The template's endDate is not used.
        emailUserInfo.endDate = DateTime.Now.AddDays(7.0f);
        emailUserInfo.sendDate = DateTime.Now;
        emailUserInfo.content = emailInfo.content;
        emailUserInfo.isReaded = false;
        emailUserInfo.isSystemEmail = true;
        emailUserInfo.isUsed = false;

        // All five attachment slots are copied as they are.
        emailUserInfo.id1 = emailInfo.id1;
        emailUserInfo.amount1 = emailInfo.amount1;

        emailUserInfo.id2 = emailInfo.id2;
        emailUserInfo.amount2 = emailInfo.amount2;

        emailUserInfo.id3 = emailInfo.id3;
        emailUserInfo.amount3 = emailInfo.amount3;

        emailUserInfo.id4 = emailInfo.id4;
        emailUserInfo.amount4 = emailInfo.amount4;

        emailUserInfo.id5 = emailInfo.id5;
        emailUserInfo.amount5 = emailInfo.amount5;

        Debug.Log("GetEmailUserInfobyEmailInfo>>" + emailUserInfo.endDate.ToShortDateString());

        return emailUserInfo;
    }

    /// <summary>
    /// Writes every field except objectId into a new EmailUserModel2, so the model does not record
    /// which stored mail it came from.
    /// </summary>
    public static EmailUserModel2 TransformToModel(EmailUserInfo info)
    {
        return new EmailUserModel2()
        {
            title = info.title,
            addresser = info.addresser,
            addresserId = info.addresserId,
            receiver = info.receiver,
            sendCondition = info.sendCondition,
            specialIndex = info.specialIndex,
            endDate = info.endDate,
            sendDate = info.sendDate,
            content = info.content,
            isSystemEmail = info.isSystemEmail,
            isUsed = info.isUsed,
            isReaded = info.isReaded,
            id1 = info.id1,
            amount1 = info.amount1,
            id2 = info.id2,
            amount2 = info.amount2,
            id3 = info.id3,
            amount3 = info.amount3,
            id4 = info.id4,
            amount4 = info.amount4,
            id5 = info.id5,
            amount5 = info.amount5
        };
    }
}

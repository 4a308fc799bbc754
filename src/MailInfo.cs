/*
 * Holds one mail, with its title, sender, receiver, body, up to five prize id and amount pairs, a
 * send condition and a special marker, and converts it to and from EmailModel. GetInfoByModel
 * parses each number from its text and returns null for a null row, while TransformToModel builds
 * a new row from the fields. The five prize pairs share one layout, idN with amountN, in both
 * directions.
 */
using System;

public class MailInfo
{
    /// <summary>
    /// Storage key, taken from the model row when the mail is read.
    /// </summary>
    public string objectId;
    /// <summary>
    /// 创建时间
    /// </summary>
    public DateTime dateTime;
    /// <summary>
    /// 标题
    /// </summary>
    public string title;
    /// <summary>
    /// 发送者
    /// </summary>
    public string addresser;
    /// <summary>
    /// 接收者
    /// </summary>
    public string receiver;
    /// <summary>
    /// 内容
    /// </summary>
    public string content;
    /// <summary>
    /// 奖品ID1
    /// </summary>
    public int id1;
    /// <summary>
    /// 奖品数量1
    /// </summary>
    public int amount1;
    /// <summary>
    /// 奖品ID2
    /// </summary>
    public int id2;
    /// <summary>
    /// 奖品数量2
    /// </summary>
    public int amount2;
    /// <summary>
    /// 奖品ID3
    /// </summary>
    public int id3;
    /// <summary>
    /// 奖品数量3
    /// </summary>
    public int amount3;
    /// <summary>
    /// 奖品ID4
    /// </summary>
    public int id4;
    /// <summary>
    /// 奖品数量4
    /// </summary>
    public int amount4;
    /// <summary>
    /// 奖品ID5
    /// </summary>
    public int id5;
    /// <summary>
    /// 奖品数量5
    /// </summary>
    public int amount5;
    /// <summary>
    /// 发送条件（1玩家登陆2玩家冒险编队）
    /// </summary>
    public int sendCondition;
    /// <summary>
    /// 特殊标记
    /// </summary>
    public int specialIndex;

    public static MailInfo GetInfoByModel(EmailModel model)
    {
        if (model != null)
        {
            // All twelve numbers go through int.Parse, so one malformed value throws and no
            // MailInfo is returned; dateTime must be present, because its iso text is read without
            // a null check.
            return new MailInfo
            {
                objectId = model.objectId, dateTime = AlvadexTool.Util.GetDateTime(model.dateTime.iso), title = model.title, addresser = model.addresser, receiver = model.receiver,
                content = model.content, id1 = int.Parse(model.id1.ToString()), amount1 = int.Parse(model.amount1.ToString()), id2 = int.Parse(model.id2.ToString()),
                amount2 = int.Parse(model.amount2.ToString()), id3 = int.Parse(model.id3.ToString()), amount3 = int.Parse(model.amount3.ToString()),
                id4 = int.Parse(model.id4.ToString()), amount4 = int.Parse(model.amount4.ToString()), id5 = int.Parse(model.id5.ToString()),
                amount5 = int.Parse(model.amount5.ToString()), sendCondition = int.Parse(model.sendCondition.ToString()), specialIndex = int.Parse(model.specialIndex.ToString()),
            };
        }
        return null;
    }

    /// <summary>
    /// Takes a non-null info, since its fields are read at once; each prize pair and the send
    /// condition are copied one-to-one onto the row fields of the same name.
    /// </summary>
    public static EmailModel TransformToModel(MailInfo info)
    {
        return new EmailModel
        {
            dateTime = info.dateTime, title = info.title, addresser = info.addresser, receiver = info.receiver, content = info.content,
            id1 = info.id1, amount1 = info.amount1, id2 = info.id2, amount2 = info.amount2, id3 = info.id3, amount3 = info.amount3, id4 = info.id4,
            amount4 = info.amount4, id5 = info.id5, amount5 = info.amount5, sendCondition = info.sendCondition, specialIndex = info.specialIndex,
        };
    }
}

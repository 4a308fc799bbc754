/*
 * Holds one per-user mail record of the table named by TABLE. It contains end and send dates,
 * title, sender name and sender id, receiver, body, five id and amount item slots, a send
 * condition, a spare integer, and three flags for system mail, read and used. write puts each
 * property under a column key and readFields reads the same keys back after the base class handles
 * its own fields, so any new property needs an entry with the identical key in both.
 */
using UnityEngine;
using cn.bmob.io;
/// <summary> 邮件信息
/// </summary>
public class EmailUserModel2 : BmobTable
{
    public const string TABLE = "EmailUser";
    //结束时间
    public BmobDate endDate { get; set; }
    /// <summary>
    /// sendDate is stored under the dateTime key, the same column name EmailModel2 uses for its
    /// send date.
    /// </summary>
    public BmobDate sendDate { get; set; }

    //标题
    public string title { get; set; }
    //发件人
    public string addresser { get; set; }

    /// <summary>
    /// addresserId sits next to addresser, so a record carries both a sender name and a separate
    /// sender id string.
    /// </summary>
    public string addresserId { get; set; }

    //接收者
    public string receiver { get; set; }
    //邮件内容
    public string content { get; set; }
    //物品Id  若为-1则无物品
    public BmobInt id1 { get; set; }
    //物品数量
    public BmobInt amount1 { get; set; }
    //物品Id  若为-1则无物品
    public BmobInt id2 { get; set; }
    //物品数量
    public BmobInt amount2 { get; set; }
    //物品Id  若为-1则无物品
    public BmobInt id3 { get; set; }
    //物品数量
    public BmobInt amount3 { get; set; }
    //物品Id  若为-1则无物品
    public BmobInt id4 { get; set; }
    //物品数量
    public BmobInt amount4 { get; set; }
    //物品Id  若为-1则无物品
    public BmobInt id5 { get; set; }
    //物品数量
    public BmobInt amount5 { get; set; }


    //发送条件   1为1级 2为2级 3为3级
    public BmobInt sendCondition { get; set; }
    //特殊用处
    public BmobInt specialIndex { get; set; }



    //是否是系统邮件
    public BmobBoolean isSystemEmail { get; set; }

    //是否已读取
    public BmobBoolean isReaded { get; set; }

    //是否已使用
    public BmobBoolean isUsed { get; set; }
    /// <summary>
    /// The three flags are put right after receiver, away from their declarations. readFields
    /// follows the same order, which keeps the two lists easy to compare key by key.
    /// </summary>
    public override void write(BmobOutput output, bool all)
    {
        base.write(output, all);

        output.Put("endDate", endDate);
        output.Put("dateTime", sendDate);
        output.Put("title", title);
        output.Put("addresser", addresser);
        output.Put("addresserId", addresserId);
        output.Put("receiver", receiver);
        output.Put<bool>("isSystemEmail", isSystemEmail);
        output.Put<bool>("isReaded", isReaded);
        output.Put<bool>("isUsed", isUsed);
        output.Put("content", content);
        output.Put<int>("id1", id1);
        output.Put<int>("amount1", amount1);
        output.Put<int>("id2", id2);
        output.Put<int>("amount2", amount2);
        output.Put<int>("id3", id3);
        output.Put<int>("amount3", amount3);
        output.Put<int>("id4", id4);
        output.Put<int>("amount4", amount4);
        output.Put<int>("id5", id5);
        output.Put<int>("amount5", amount5);
        output.Put<int>("sendCondition", sendCondition);
        output.Put<int>("specialIndex", specialIndex);
    }
    /// <summary>
    /// Every property written above is read back here, including isReaded and isUsed, so none of
    /// this class's properties is dropped in a write and read round trip.
    /// </summary>
    public override void readFields(BmobInput input)
    {
        base.readFields(input);

        endDate = input.getDate("endDate");
        sendDate = input.getDate("dateTime");
        title = input.getString("title");
        addresser = input.getString("addresser");
        addresserId = input.getString("addresserId");
        receiver = input.getString("receiver");
        isSystemEmail = input.getBoolean("isSystemEmail");
        isReaded = input.getBoolean("isReaded");
        isUsed = input.getBoolean("isUsed");
        content = input.getString("content");
        id1 = input.getInt("id1");
        amount1 = input.getInt("amount1");
        id2 = input.getInt("id2");
        amount2 = input.getInt("amount2");
        id3 = input.getInt("id3");
        amount3 = input.getInt("amount3");
        id4 = input.getInt("id4");
        amount4 = input.getInt("amount4");
        id5 = input.getInt("id5");
        amount5 = input.getInt("amount5");
        sendCondition = input.getInt("sendCondition");
        specialIndex = input.getInt("specialIndex");

    }
}

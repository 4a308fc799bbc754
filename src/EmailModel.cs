/*
 * Represents one mail record of the table named by TABLE. It holds a send time, title, sender,
 * receiver and body, five item slots each made of an id and an amount, a send condition and a
 * spare integer. write puts every property under the key of the same name after the base class
 * writes its own fields, and readFields reads the same keys back, so the two methods must list the
 * same keys.
 */
using UnityEngine;
using cn.bmob.io;
/// <summary> 邮件信息类
/// </summary>
public class EmailModel : BmobTable
{
    public const string TABLE = "EmailInfo";
    public BmobDate dateTime { get; set; }//邮件发送时间

    public string title { get; set; }//邮件标题
    public string addresser { get; set; }//发件人
    public string receiver { get; set; }//收件人

    public string content { get; set; }//邮件内容

    /// <summary>
    /// The five id and amount pairs are separate column pairs rather than a list. Adding a sixth
    /// slot means a new property pair plus new keys in both write and readFields.
    /// </summary>
    public BmobInt id1 { get; set; }//物品Id  若为-1则无物品
    public BmobInt amount1 { get; set; }//物品数量
    public BmobInt id2 { get; set; }//物品Id  若为-1则无物品
    public BmobInt amount2 { get; set; }//物品数量
    public BmobInt id3 { get; set; }//物品Id  若为-1则无物品
    public BmobInt amount3 { get; set; }//物品数量
    public BmobInt id4 { get; set; }//物品Id  若为-1则无物品
    public BmobInt amount4 { get; set; }//物品数量
    public BmobInt id5 { get; set; }//物品Id  若为-1则无物品
    public BmobInt amount5 { get; set; }//物品数量
    /// <summary>
    /// Here the stored level is zero-based: 0 means level 1, so level 3 is stored as 2.
    /// </summary>
    public BmobInt sendCondition { get; set; }//发送条件   0为1级 1为2级 2为3级
    public BmobInt specialIndex { get; set; }//特殊用处


    public override void write(BmobOutput output, bool all)
    {
        base.write(output, all);

        output.Put("dateTime", dateTime);
        output.Put("title", title);
        output.Put("addresser", addresser);
        output.Put("receiver", receiver);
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
    public override void readFields(BmobInput input)
    {
        base.readFields(input);

        dateTime = input.getDate("dateTime");
        title = input.getString("title");
        addresser = input.getString("addresser");
        receiver = input.getString("receiver");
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

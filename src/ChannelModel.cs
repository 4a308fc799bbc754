/*
 * Holds one channel record of the cloud table named by TABLE: a channel id and name, a flag, seven
 * numbered pay point values, a begin and end date pair, and three display settings. write sends
 * every property under a column key of the same name after the base class writes its own fields,
 * and readFields reads the same keys back. Adding a property therefore means adding it to both
 * methods with the identical key.
 */
using UnityEngine;
using cn.bmob.io;
/// <summary> 渠道数据信息
/// </summary>
public class ChannelModel : BmobTable
{
    public const string TABLE = "ChannelInfo";
    //数据信息
    public BmobInt channelId { get; set; }
    public string channelName { get; set; }
    public BmobBoolean isBlackApk { get; set; }
    public BmobInt payPoint1 { get; set; }
    public BmobInt payPoint2 { get; set; }
    public BmobInt payPoint3 { get; set; }
    public BmobInt payPoint4 { get; set; }
    public BmobInt payPoint5 { get; set; }
    public BmobInt payPoint6 { get; set; }
    public BmobInt payPoint7 { get; set; }
    public BmobDate beginTime { get; set; }
    public BmobDate endTime { get; set; }
    public string textColor { get; set; }
    public BmobInt showPos { get; set; }
    /// <summary>
    /// showDays is kept as raw text; nothing in this class parses it.
    /// </summary>
    public string showDays { get; set; }
    
    /// <summary>
    /// The all flag only reaches the base write; every property below is put whatever its value.
    /// </summary>
    public override void write(BmobOutput output, bool all)
    {
        base.write(output, all);

        output.Put("channelName", channelName);
        output.Put<int>("channelId", channelId);
        output.Put<bool>("isBlackApk", isBlackApk);
        output.Put<int>("payPoint1", payPoint1);
        output.Put<int>("payPoint2", payPoint2);
        output.Put<int>("payPoint3", payPoint3);
        output.Put<int>("payPoint4", payPoint4);
        output.Put<int>("payPoint5", payPoint5);
        output.Put<int>("payPoint6", payPoint6);
        output.Put<int>("payPoint7", payPoint7);
        output.Put("beginTime", beginTime);
        output.Put("endTime", endTime);
        output.Put("textColor", textColor);
        output.Put<int>("showPos", showPos);
        output.Put("showDays", showDays);
    }
    public override void readFields(BmobInput input)
    {
        base.readFields(input);
        channelName = input.getString("channelName");
        isBlackApk = input.getBoolean("isBlackApk");
        // Values are fetched by key, so reading channelId after isBlackApk gives the same result
        // as any other order.
        channelId = input.getInt("channelId");
        payPoint1 = input.getInt("payPoint1");
        payPoint2 = input.getInt("payPoint2");
        payPoint3 = input.getInt("payPoint3");
        payPoint4 = input.getInt("payPoint4");
        payPoint5 = input.getInt("payPoint5");
        payPoint6 = input.getInt("payPoint6");
        payPoint7 = input.getInt("payPoint7");
        beginTime = input.getDate("beginTime");
        endTime = input.getDate("endTime");
        textColor = input.getString("textColor");
        showPos = input.getInt("showPos");
        showDays = input.getString("showDays");
    }
}

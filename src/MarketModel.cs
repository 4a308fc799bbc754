/*
 * Describes one shop item row in MarketInfo: its id, a numeric tag with a matching tagName, the
 * cargo it sells, a discount note, a time limit with start and end dates, and a weekly purchase
 * cap. write and readFields convert the item to and from Bmob fields, matched by key name.
 */
using System;

using cn.bmob.api;
using cn.bmob.io;

public class MarketModel : BmobTable
{
    public const string TABLE = "MarketInfo";

    //商品id

    public BmobInt id { get; set; }

    //商品类型（0--》常驻，1--》限时降价，2-->限时赠送）

    public BmobInt tag { get; set; }

    /// <summary>
    /// Text label kept alongside tag; nothing here keeps the two in step, so code that sets tag
    /// must set this as well.
    /// </summary>
    public string tagName { get; set; }

    //货物id

    public BmobInt cargoId { get; set; }

    //商品打折说明

    public string disCount { get; set; }

    //限时时长

    public BmobInt limit { get; set; }

    //开始时间

    public BmobDate startTime { get; set; }

    //结束时间

    public BmobDate endTime { get; set; }

    //一周内购买次数限制
    public BmobInt time { get; set; }

    public override void write(BmobOutput output, Boolean all)
    {
        base.write(output, all);
        output.Put("id", id);
        output.Put("tag", tag);
        output.Put("tagName", tagName);
        output.Put("cargoId", cargoId);
        output.Put("disCount", disCount);
        output.Put("limit", limit);
        output.Put("startTime", startTime);
        output.Put("endTime", endTime);
        output.Put("time", time);
    }

    /// <summary>
    /// Reads back every key that write puts, in the same types: getInt for the numbers, getString
    /// for the texts and getDate for the two times.
    /// </summary>
    public override void readFields(BmobInput input)
    {
        base.readFields(input);
        this.id = input.getInt("id");
        this.tag = input.getInt("tag");
        this.tagName = input.getString("tagName");
        this.cargoId = input.getInt("cargoId");
        this.disCount = input.getString("disCount");
        this.limit = input.getInt("limit");
        this.startTime = input.getDate("startTime");
        this.endTime = input.getDate("endTime");
        this.time = input.getInt("time");
    }
}

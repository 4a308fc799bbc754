/*
 * Records how many times a user bought a given item and when, in the MarketUserBuy table. Here id
 * is the item id, stored under the same key name MarketModel uses for its item id.
 */
using System;

using cn.bmob.api;
using cn.bmob.io;

public class MarketUserBuyModel : BmobTable
{
    public const string TABLE = "MarketUserBuy";

    //用户名

    public string userName { get; set; }

    //商品id

    public BmobInt id { get; set; }

    //商品购买次数

    public BmobInt buyCount { get; set; }

    //购买时间

    public BmobDate buyTime { get; set; }

    /// <summary>
    /// Base fields are written before this row's four keys, which readFields reads back under the
    /// same names.
    /// </summary>
    public override void write(BmobOutput output, Boolean all)
    {
        base.write(output, all);
        output.Put("userName", userName);
        output.Put("id", id);
        output.Put("buyCount", buyCount);
        output.Put("buyTime", buyTime);
    }

    public override void readFields(BmobInput input)
    {
        base.readFields(input);
        this.userName = input.getString("userName");
        this.id = input.getInt("id");
        this.buyCount = input.getInt("buyCount");
        this.buyTime = input.getDate("buyTime");
    }
}

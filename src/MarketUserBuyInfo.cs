/*
 * Records a purchase count and purchase time for one item id, read from a MarketUserBuyModel row;
 * the row is not null-checked, so it must be non-null.
 */
using System;

public class MarketUserBuyInfo
{
    public MarketUserBuyInfo()
    {

    }
    public int id { get; set; }
    public int buyCount { get; set; }
    public DateTime buyTime { get; set; }

    public static MarketUserBuyInfo GetInfoByModel(MarketUserBuyModel model)
    {
        return new MarketUserBuyInfo
        {
            id = int.Parse(model.id.ToString()),
            buyCount = int.Parse(model.buyCount.ToString()),
            buyTime = AlvadexTool.Util.GetDateTime(model.buyTime.iso),
        };
    }
}

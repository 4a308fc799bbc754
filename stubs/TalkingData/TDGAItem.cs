// Stand-in for the TalkingData Game Analytics item API (nothing is sent): records each call it is given.
public class TDGAItem
{
    public static void OnPurchase(string item, int itemNumber, double priceInVirtualCurrency)
    {
        TalkingDataGA.Record("TDGAItem.OnPurchase", item, itemNumber, priceInVirtualCurrency);
    }

    public static void OnUse(string item, int itemNumber)
    {
        TalkingDataGA.Record("TDGAItem.OnUse", item, itemNumber);
    }
}

/// <summary>
/// App Store product ids (see AppStoreIndexConverter).
/// </summary>
public static class ProductId
{
    /// <summary>
    /// 60 diamonds, product index "001".
    /// </summary>
    public const string PRODUCTID_DIAMOND_60 = "a000";
}

namespace Fu
{
    /// <summary>
    /// Kind of store product.
    /// </summary>
    public enum ProductType
    {
        Currency,
        Diamond,
        MonthCard,
        KeyGift,
        BodiGrow,
        AddtionFund,
    }
}

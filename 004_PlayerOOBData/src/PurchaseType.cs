namespace PlayerOOB.Data
{
    /// <summary>
    /// How the user holds the media. _Sell is the name the UI uses for Sell.
    /// </summary>
    public enum PurchaseType
    {
        Unknown,
        Sell,
        Rent,
        Live,
        _Sell = Sell
    }
}

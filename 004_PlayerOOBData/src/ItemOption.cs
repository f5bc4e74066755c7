namespace PlayerOOB.Data
{
    /// <summary>
    /// Marker for the items a selector offers.
    /// </summary>
    public interface ItemOption
    {
    }
}

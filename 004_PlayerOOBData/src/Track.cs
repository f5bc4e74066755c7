namespace PlayerOOB.Data
{
    /// <summary>
    /// The tracking addresses a media response carries.
    /// </summary>
    public enum Track
    {
        Download
    }
}

namespace PlayerOOB.Data
{
    /// <summary>
    /// The analytics session that AnalyticsMonitor keeps.
    /// </summary>
    public class Analytics
    {
    }
}

/*
 * Holds one shared Analytics instance: reading GlobalAnalytics creates it when absent, and Init
 * replaces it with a new one, discarding the previous instance.
 */
using System.Windows;

namespace PlayerOOB.Data
{
    public static class AnalyticsMonitor
    {
        private static Analytics globalAnalytics;

        public static Analytics GlobalAnalytics
        {
            get
            {
                if (globalAnalytics == null)
                {
                    globalAnalytics = new Analytics();
                }

                return globalAnalytics;
            }
        }

        public static void Init()
        {
            globalAnalytics = new Analytics();
        }
    }
}

namespace PlayerOOB.Data
{
    /// <summary>
    /// The servers a DataProvider talks to. APA and JSON are the names the UI uses for the Apa and
    /// MicroFwk providers.
    /// </summary>
    public enum ProviderType
    {
        Unknown,
        MicroFwk,
        DataProvider,
        Apa,
        APA = Apa,
        JSON = MicroFwk
    }
}

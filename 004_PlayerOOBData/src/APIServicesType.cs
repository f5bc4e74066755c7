/*
 * Names the services a provider offers, from login and session checks to media, download queue,
 * licence and metadata requests. IsLoggedIn and isLoggedIn are separate members that differ only
 * in case.
 */
namespace PlayerOOB.Data
{
    /// <summary>
    /// The services of each provider.
    /// </summary>
    public enum APIServicesType
    {
        Login,
        IsLoggedIn,
        PlayerEST_PlayerGetMedia,
        PlayerEST_DownloadGetMedia,
        PlayerEST_GetQueue,
        PlayerEST_RemoveQueue,
        PlayerEST_DownloadGetLicense,
        ContentData,
        PushSession,
        StartHeaderInfo,
        Metadata,
        loginHKS,
        isLoggedIn,
        getHKS,
        getApa,
        apaget,
        playerestgetlicense,
        login_JSON
    }
}

namespace PlayerOOB.UI
{
    /// <summary>
    /// The messages ControlMessage can show; each has its own texts and visual state there.
    /// </summary>
    public enum MessageType
    {
        Generic,
        DownloadUpgrade,
        Upgrade,
        AlreadyRunning,
        ExpiredRent,
        LoginError,
        NoConection,
        StillDownloading,
        Delete,
        DownloadError,
        SyncEmpty,
        SyncAllDownloaded,
        DownloadRaiseLimit,
        AttachRaiseLimit,
        PurchaseAttachRaiseLimit,
        LicenseAcquisitionProblem,
        Remember
    }
}

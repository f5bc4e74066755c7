namespace PlayerOOB.Data
{
    /// <summary>
    /// A licence response whose status is an error.
    /// </summary>
    public class PlayerMediaLicenserStatusException : PlayerException
    {
        public PlayerMediaLicenserStatusException(string code, string message)
            : base(code, message)
        {
        }
    }
}

namespace PlayerOOB.Data
{
    /// <summary>
    /// A media response whose status is an error.
    /// </summary>
    public class PlayerMediaStatusException : PlayerException
    {
        public PlayerMediaStatusException(string code, string message)
            : base(code, message)
        {
        }
    }
}

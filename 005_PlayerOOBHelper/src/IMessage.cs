namespace PlayerOOB.Helper
{
    /// <summary>
    /// Marker for the messages exchanged between page and app.
    /// </summary>
    public interface IMessage
    {
    }
}

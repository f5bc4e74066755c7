/*
 * Passes both strings unchanged to ResulException; a handler for TrackResulException will not
 * catch it.
 */
#region

using PlayerOOB.Helper;

#endregion

namespace PlayerOOB.Data
{
    public class TrackResulStatusException : ResulException
    {
        public TrackResulStatusException( string message, string desc )
            : base( message, desc )
        {
        }
    }
}

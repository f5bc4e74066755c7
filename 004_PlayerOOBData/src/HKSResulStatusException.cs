/*
 * Takes both strings from the caller and passes them to ResulException unchanged; it does not
 * derive from HKSResulException, so a catch for that type misses it.
 */
#region

using PlayerOOB.Helper;

#endregion

namespace PlayerOOB.Data
{
    public class HKSResulStatusException : ResulException
    {
        public HKSResulStatusException( string message, string desc )
            : base( message, desc )
        {
        }
    }
}

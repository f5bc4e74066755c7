/*
 * Passes both caller strings straight to ResulException; it is a sibling of
 * PlayerEstRemoveMediaEnabledResulException, not its subclass, so it needs its own catch.
 */
#region

using PlayerOOB.Helper;

#endregion

namespace PlayerOOB.Data
{
    public class PlayerEstRemoveMediaEnabledResulStatusException : ResulException
    {
        public PlayerEstRemoveMediaEnabledResulStatusException( string message, string desc )
            : base( message, desc )
        {
        }
    }
}

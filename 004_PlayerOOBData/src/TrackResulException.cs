/*
 * Exception for Track failures derived from ResulException; two constructors pass the fixed first
 * argument "Track", spelled in mixed case, unlike the upper-case labels in the other exception
 * types.
 */
#region

using System;
using PlayerOOB.Helper;

#endregion

namespace PlayerOOB.Data
{
    public class TrackResulException : ResulException
    {
        /// <summary>
        /// Wraps a caught exception under the first base argument "Track".
        /// </summary>
        public TrackResulException( Exception e )
            : base( "Track", e )
        {
        }

        public TrackResulException( string desc )
            : base( "Track", desc )
        {
        }

        /// <summary>
        /// The caller supplies the first base argument in place of "Track".
        /// </summary>
        public TrackResulException( string message, string desc )
            : base( message, desc )
        {
        }
    }
}

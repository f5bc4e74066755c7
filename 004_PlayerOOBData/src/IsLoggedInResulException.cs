/*
 * Exception for ISLOGGEDIN failures on top of ResulException; the Exception and single-string
 * constructors always send "ISLOGGEDIN" as the first base argument.
 */
#region

using System;
using PlayerOOB.Helper;

#endregion

namespace PlayerOOB.Data
{
    public class IsLoggedInResulException : ResulException
    {
        /// <summary>
        /// Keeps the caught exception as the base's second argument rather than discarding it.
        /// </summary>
        public IsLoggedInResulException( Exception e )
            : base( "ISLOGGEDIN", e )
        {
        }

        public IsLoggedInResulException( string desc )
            : base( "ISLOGGEDIN", desc )
        {
        }

        /// <summary>
        /// The caller chooses the first base argument, so it may differ from "ISLOGGEDIN".
        /// </summary>
        public IsLoggedInResulException( string message, string desc )
            : base( message, desc )
        {
        }
    }
}

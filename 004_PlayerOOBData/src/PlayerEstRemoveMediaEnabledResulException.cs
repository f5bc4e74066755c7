/*
 * Exception for REMOVEMEDIAENABLED failures based on ResulException; two constructors fix
 * "REMOVEMEDIAENABLED" as the first base argument, and the third accepts it from the caller.
 */
#region

using System;
using PlayerOOB.Helper;

#endregion

namespace PlayerOOB.Data
{
    public class PlayerEstRemoveMediaEnabledResulException : ResulException
    {
        /// <summary>
        /// Forwards the caught exception together with the fixed first argument
        /// "REMOVEMEDIAENABLED".
        /// </summary>
        public PlayerEstRemoveMediaEnabledResulException( Exception e )
            : base( "REMOVEMEDIAENABLED", e )
        {
        }

        public PlayerEstRemoveMediaEnabledResulException( string desc )
            : base( "REMOVEMEDIAENABLED", desc )
        {
        }

        /// <summary>
        /// Lets the caller replace "REMOVEMEDIAENABLED" as the first base argument; the desc string
        /// is passed on unchanged.
        /// </summary>
        public PlayerEstRemoveMediaEnabledResulException( string message, string desc )
            : base( message, desc )
        {
        }
    }
}

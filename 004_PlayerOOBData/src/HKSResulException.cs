/*
 * Exception for HKS failures built on ResulException; two constructors fix the first base argument
 * to "HKS", the third leaves it to the caller.
 */
#region

using System;
using PlayerOOB.Helper;

#endregion

namespace PlayerOOB.Data
{
    public class HKSResulException : ResulException
    {
        /// <summary>
        /// Wraps a caught exception so it surfaces under the fixed first argument "HKS".
        /// </summary>
        public HKSResulException( Exception e )
            : base( "HKS", e )
        {
        }

        public HKSResulException( string desc )
            : base( "HKS", desc )
        {
        }

        /// <summary>
        /// Passing "HKS" here as message matches what the other constructors send.
        /// </summary>
        public HKSResulException( string message, string desc )
            : base( message, desc )
        {
        }
    }
}

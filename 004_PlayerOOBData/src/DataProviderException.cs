/*
 * Specializes PlayerException by passing "DATA" as the first base argument, unless a caller
 * supplies its own code.
 */
using System;

namespace PlayerOOB.Data
{
    public class DataProviderException : PlayerException
    {
        public DataProviderException(PlayerException e) : base("DATA", e) { }

        public DataProviderException(String message) : base("DATA", message) { }

        /// <summary>
        /// This is the only overload whose first base argument is chosen by the caller.
        /// </summary>
        public DataProviderException(String code, String message) : base(code, message) { }
    }
}

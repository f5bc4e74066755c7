/*
 * Exceptions for login failures, each handing ResulException a message tag with a description, or
 * a caught exception.
 */
using System;

namespace PlayerOOB.Data
{
    public class LoginResulStatusException : ResulException
    {
        public LoginResulStatusException(string message, string desc) : base(message, desc) { }
    }

	public class LoginResulException : ResulException
	{
        /// <summary>
        /// Wrapping a caught exception fixes the tag to LOGIN.
        /// </summary>
        public LoginResulException(Exception e) : base("LOGIN", e){ }

        public LoginResulException(string desc) : base("LOGIN", desc) { }
        public LoginResulException(string message, string desc) : base(message, desc) { }
	}
}

/*
 * Exceptions tagged for the MEDIAENABLED case, built like the login ones: a tag with a
 * description, or a wrapped exception, forwarded to ResulException.
 */
using System;

namespace PlayerOOB.Data
{
    public class PlayerEstGetMediaEnabledResulStatusException : ResulException
    {
        public PlayerEstGetMediaEnabledResulStatusException(string message, string desc) : base(message, desc) { }
    }

	public class PlayerEstGetMediaEnabledResulException : ResulException
	{
        public PlayerEstGetMediaEnabledResulException(Exception e) : base("MEDIAENABLED", e) { }

        /// <summary>
        /// Supplies the MEDIAENABLED tag itself, unlike the two-argument form below, where the
        /// caller chooses it.
        /// </summary>
        public PlayerEstGetMediaEnabledResulException(string desc) : base("MEDIAENABLED", desc) { }
        public PlayerEstGetMediaEnabledResulException(string message, string desc) : base(message, desc) { }
	}
}

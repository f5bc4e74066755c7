/*
 * Creates IMessageHelper instances, using DefaultCompatibilityMode when no mode is given.
 */
using System;

namespace PlayerOOB.Helper
{
    public class MessageHelperFactory
    {
        #region Public configuration properties - Static

        public static bool DefaultCompatibilityMode = false;

        #endregion Public configuration properties - Static

        public static IMessageHelper CreateMessageHelper()
        {
            return new MessageHelper(DefaultCompatibilityMode);
        }
        public static IMessageHelper CreateMessageHelper(Boolean? compatibility)
        {
            // A null argument falls back to DefaultCompatibilityMode, which is read at call time.
            if (compatibility != null) return new MessageHelper((Boolean)compatibility);

            return CreateMessageHelper();
        }
    }
}

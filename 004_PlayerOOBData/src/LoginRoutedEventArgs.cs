using System.Windows;

namespace PlayerOOB.Data
{
    /// <summary>
    /// Event data for a login attempt; only one of data or exception is set by the constructors
    /// that take an argument.
    /// </summary>
    public class LoginRoutedEventArgs : RoutedEventArgs
    {
        /// <summary>
        /// Login resul gets complete object set
        /// </summary>
        public LoginResul data{ get; set; }
        /// <summary>
        /// Login resul exception of object set
        /// </summary>
        public LoginResulException exception{ get; set; }

        /**
         * Public constructors
         */
        public LoginRoutedEventArgs() { }
        /// <summary>
        /// Success case; exception stays null.
        /// </summary>
        public LoginRoutedEventArgs(LoginResul resul) { this.data = resul; }
        /// <summary>
        /// Failure case; data stays null.
        /// </summary>
        public LoginRoutedEventArgs(LoginResulException ex) { this.exception= ex; } 
    }
}

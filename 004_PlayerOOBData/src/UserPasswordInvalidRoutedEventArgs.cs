using System.Windows;

namespace PlayerOOB.Data
{
    /// <summary>
    /// Event data raised when login fails on credentials, carrying the login exception that
    /// describes it.
    /// </summary>
    public class UserPasswordInvalidRoutedEventArgs : RoutedEventArgs
    {
        /// <summary>
        /// Login resul exception of object set
        /// </summary>
        public LoginResulException exception{ get; set; }

        /**
         * Public constructors
         */
        public UserPasswordInvalidRoutedEventArgs() { }
        /// <summary>
        /// The exception may be null when the parameterless constructor is used.
        /// </summary>
        public UserPasswordInvalidRoutedEventArgs(LoginResulException ex) { this.exception= ex; }
    }
}

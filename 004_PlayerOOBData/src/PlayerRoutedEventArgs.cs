/*
 * Routed event data that carries a PlayerException, letting handlers inspect the failure and test
 * for a not-purchased media error.
 */
using System.Windows;

namespace PlayerOOB.Data
{
    public class PlayerRoutedEventArgs : RoutedEventArgs
    {
        private PlayerException _ErrorException;
        public PlayerException ErrorException
        {
            get
            {
                return this._ErrorException;
            }
        }
        public bool IsMediaNotPurchaseError
        {
            get
            {
                // Matches the substring anywhere in Message, which is the inner exception's
                // message when one exists. A null exception or null message gives false.
                return this._ErrorException != null 
                    && this._ErrorException.Message != null 
                    && this._ErrorException.Message.Contains("media_not_purchase");
            }
        }

        public PlayerRoutedEventArgs(PlayerException innerException)
        {
            _ErrorException = innerException;
        }

    }
}

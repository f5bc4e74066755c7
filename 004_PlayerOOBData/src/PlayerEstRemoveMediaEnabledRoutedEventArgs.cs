/*
 * Routed event data carrying either a PlayerEstRemoveMediaEnabledResul or its exception; each
 * constructor sets at most one, leaving the other null, so handlers test which is present.
 */
using System.Windows;

namespace PlayerOOB.Data
{
    public class PlayerEstRemoveMediaEnabledRoutedEventArgs : RoutedEventArgs
    {
        public PlayerEstRemoveMediaEnabledResul data { get; set; } 
        public PlayerEstRemoveMediaEnabledResulException exception{ get; set; }
        public PlayerEstRemoveMediaEnabledRoutedEventArgs()
		{ }
		public PlayerEstRemoveMediaEnabledRoutedEventArgs(PlayerEstRemoveMediaEnabledResul resul)
		{
			this.data = resul;
		}
		public PlayerEstRemoveMediaEnabledRoutedEventArgs(PlayerEstRemoveMediaEnabledResulException ex)
		{
			this.exception = ex;
		}
	}
}

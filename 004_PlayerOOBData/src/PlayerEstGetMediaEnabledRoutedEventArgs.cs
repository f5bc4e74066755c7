/*
 * Routed event data carrying either a PlayerEstGetMediaEnabledResul or its exception; each
 * constructor sets at most one, leaving the other null, so handlers test which is present.
 */
using System.Windows;

namespace PlayerOOB.Data
{
    public class PlayerEstGetMediaEnabledRoutedEventArgs : RoutedEventArgs
    {
        public PlayerEstGetMediaEnabledResul data { get; set; }
        public PlayerEstGetMediaEnabledResulException exception{ get; set; }
        public PlayerEstGetMediaEnabledRoutedEventArgs()
		{ }
		public PlayerEstGetMediaEnabledRoutedEventArgs(PlayerEstGetMediaEnabledResul resul)
		{
			this.data = resul;
		}
		public PlayerEstGetMediaEnabledRoutedEventArgs(PlayerEstGetMediaEnabledResulException ex)
		{
			this.exception = ex;
		}
	}
}

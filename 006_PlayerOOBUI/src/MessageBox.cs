/*
 * A self-hiding notice: Show makes it visible and starts a DispatcherTimer for ShowTime seconds.
 * The timer's first tick stops it and collapses the control again. TranslateUI fills the text from
 * the translation service.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using PlayerOOB.UI.Service.ServiceInterface;

namespace PlayerOOB.UI
{
    /// <summary>
    /// A notice over the player that hides itself ShowTime seconds after Show.
    /// </summary>
    public class MessageBox : UserControl
    {
        private readonly TextBlock txtMessage = new TextBlock();
        private readonly DispatcherTimer timer = new DispatcherTimer();

        public MessageBox()
        {
            Content = txtMessage;
            Visibility = Visibility.Collapsed;
            timer.Tick += delegate
            {
                timer.Stop();
                Visibility = Visibility.Collapsed;
            };
        }

        /// <summary>
        /// Seconds the notice stays visible.
        /// </summary>
        public int ShowTime { get; set; }

        public void Show()
        {
            Visibility = Visibility.Visible;
            // Stopping first restarts the countdown, so a second Show while the notice is visible
            // gets the full ShowTime again.
            timer.Stop();
            timer.Interval = TimeSpan.FromSeconds(ShowTime);
            timer.Start();
        }

        public void TranslateUI()
        {
            ITranslateService translateService = ViewModelLocator.Ioc.GetInstance<ITranslateService>();
            // When the lookup gives null, the text keeps its previous value.
            if (translateService != null)
                txtMessage.Text = translateService.Translate("message_description_remember");
        }
    }
}

/*
 * Shows a translated error description and the media title after playback fails, and lets the user
 * ask for a reload. LoadExceptionInfo fills the view and keeps the exception. The reload button
 * raises onRefreshContent with that exception as the sender, so handlers get the last loaded
 * exception, or null if none was loaded.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using PlayerOOB.Data;

namespace PlayerOOB.UI
{
    public partial class ConectionLostControl : UserControl
    {
        private PlayerException CurrentPlayerException { get; set; }
        public event EventHandler<EventArgs> onRefreshContent;

        public ConectionLostControl()
        {
            InitializeComponent();
            ReloadContent.Click += this.ReloadContent_Click;
        }

        private void ReloadContent_Click(object sender, RoutedEventArgs e)
        {
            if (onRefreshContent != null)
                onRefreshContent(CurrentPlayerException, new EventArgs());
        }

        public void LoadExceptionInfo(PlayerRoutedEventArgs e, PlayerMedia media)
        {
            CurrentPlayerException = e.ErrorException;

            ReloadContent.Content = BasePlayer.StaticTranslate("reloadcontentbutton");

            String tecnicalError = e.ErrorException.Message;

            // The lookup falls back in three steps: a key built from the message, then one built
            // from InnerCode, then "sl_error_generic". A miss is detected because StaticTranslate
            // returns the key unchanged. For example, a message of "Timeout" tries
            // "sl_error_Timeout" first.
            String keyError = "sl_error_" + tecnicalError;
            String translatedErrMsg = BasePlayer.StaticTranslate(keyError);
            if (translatedErrMsg == null || translatedErrMsg.Equals(keyError))
            {
                keyError = "sl_error_" + e.ErrorException.InnerCode;
                translatedErrMsg = BasePlayer.StaticTranslate(keyError);

                if (translatedErrMsg == null || translatedErrMsg.Equals(keyError))
                {
                    translatedErrMsg = BasePlayer.StaticTranslate("sl_error_generic");
                }
            }

            // Translated texts may contain the placeholders $code, $message and $innercode, which
            // are filled from the exception.
            description.Text = translatedErrMsg.Replace("$code", e.ErrorException.Code).Replace("$message", tecnicalError).Replace("$innercode", e.ErrorException.InnerCode);

            if (media != null)
            {
                if (media.Response.IsSerie)
                {
                    // A series title reads series title, translated separator, then group title.
                    title.Text = media.Response.group.ExtendedCommon.Media.Serie.Title + BasePlayer.StaticTranslate("sl_pause_title_serieseparator") + media.Response.group.Title;
                }
                else
                {
                    title.Text = media.Response.group.Title;
                }
            }
            else
            {
                title.Text = "";
            }
        }
    }
}

/*
 * Drives the login panel and header of the running desktop app through Host, naming elements by
 * paths such as ctrlLogin/txtPassword and polling with Until. The Ui helpers read text, visibility
 * and content on the UI thread. Two tests quit and restart with keepStore: true to check what a
 * kept session leaves for the next start. The e-mail rule is tested on a bare RegExTextBox,
 * without the app.
 */
using System.Windows;
using System.Windows.Controls;
using PlayerOOB.UI;
using SlLauncher;
using Xunit;

namespace PlayerOOB.Tests
{
    [Collection("Store")]
    public class DesktopLoginTests
    {
        [Fact]
        public void WrongPasswordIsShownInlineAndTheRightOneLogsIn()
        {
            Store.Fresh();
            var host = Desktop.Start();
            try
            {
                host.Until(() => host.Shows("ctrlLogin"), "the login panel");
                host.Type("ctrlLogin/txtUserName", Ui.Ana);
                host.Type("ctrlLogin/txtPassword", "Prueba999");
                host.Click("ctrlLogin/btnLogin");
                // The wrong password must show the server's message inline in the password error
                // label, not in the message panel.
                host.Until(() => host.Shows("ctrlLogin/lblPasswordError")
                    && host.Text("ctrlLogin/lblPasswordError") == "El usuario ana@videoportal.test o la contraseña no son correctos.", "the server's message");

                // Only the password is retyped; the user name stays from the first try.
                host.Type("ctrlLogin/txtPassword", "Prueba123");
                host.Click("ctrlLogin/btnLogin");
                // Success means the header shows the user's display name and the login panel is
                // hidden.
                host.Until(() => host.UserName() == "Ana Lopez" && !host.Shows("ctrlLogin"), "the user's name in the header");
                Assert.False(host.Shows("ctrlMessage"));
            }
            finally
            {
                host.Quit();
            }
        }

        [Fact]
        public void EmptyOrMalformedInputSendsNothingAndOfflineClosesThePanel()
        {
            Store.Fresh();
            var host = Desktop.Start();
            try
            {
                host.Until(() => host.Shows("ctrlLogin"), "the login panel");
                // With both boxes empty, one click must show both messages together.
                host.Click("ctrlLogin/btnLogin");
                Assert.Equal("Escribe un correo electrónico válido", host.Text("ctrlLogin/lblUserNameError"));
                Assert.Equal("Escribe tu contraseña", host.Text("ctrlLogin/lblPasswordError"));
                Assert.True(host.Shows("ctrlLogin/lblUserNameError") && host.Shows("ctrlLogin/lblPasswordError"));

                host.Type("ctrlLogin/txtUserName", "ana@videoportal");
                host.Type("ctrlLogin/txtPassword", "Prueba123");
                // Typing into the password box takes focus from the e-mail box, which is when the
                // address is checked, so its error shows before any click.
                Assert.True(host.Shows("ctrlLogin/lblUserNameError"), "checked when the e-mail box loses focus");
                host.Click("ctrlLogin/btnLogin");
                // The password error stays hidden because a password was given. The only error
                // left is the address.
                Assert.False(host.Shows("ctrlLogin/lblPasswordError"));
                // The login button still being enabled is how this test tells that no login
                // request was sent.
                Assert.True(host.OnUI(() => ((Control)host.Find("ctrlLogin/btnLogin")).IsEnabled), "no login request is sent");

                host.Click("ctrlLogin/btnOffline");
                Assert.False(host.Shows("ctrlLogin"));
                // Working offline closes the panel and leaves the header's login button to open it
                // again.
                Assert.True(host.Shows("ctrlHeader/btnLogin"));
            }
            finally
            {
                host.Quit();
            }
        }

        [Fact]
        public void EmailBoxTakesAddressesAndRefusesMalformedOnes()
        {
            bool Valid(string address) =>
                new RegExTextBox { Regular_Expression_Type = RegExTextBox.TypeRegEx.Email, Text = address }.ValidateControl();

            // A plus tag and a subdomain are accepted. An address with no top-level domain, or
            // with nothing before the @, is refused.
            Assert.True(Valid("nombre.apellido+tienda@correo.videoportal.test"));
            Assert.False(Valid("ana@videoportal"));
            Assert.False(Valid("@videoportal.test"));
        }

        [Fact]
        public void LogoutFromTheHeaderEndsTheKeptSession()
        {
            Store.Fresh();
            var host = Desktop.Start();
            try
            {
                // keep: true ticks the keep-session box before logging in, so there is a kept
                // session for logout to end.
                host.LogIn(keep: true);
                host.Click("ctrlHeader/btnUserOptions");
                // The first entry of the user options list is the one used to log out.
                host.Select("ctrlHeader/lstUserOptions", 0);
                host.Until(() => host.Shows("ctrlHeader/btnLogin") && !host.Shows("ctrlHeader/pnlUserOptions"), "the logged-out header");
                // Sync is disabled once logged out.
                Assert.False(host.OnUI(() => ((Control)host.Find("btnSync")).IsEnabled));
            }
            finally
            {
                host.Quit();
            }

            // The restart keeps the store's state. The login panel showing again proves the kept
            // session did not survive the logout.
            host = Desktop.Start(keepStore: true);
            try
            {
                host.Until(() => host.Shows("ctrlLogin"), "the login panel on the next start");
                Assert.True(host.Shows("ctrlHeader/btnLogin"));
            }
            finally
            {
                host.Quit();
            }
        }

        [Fact]
        public void TextsComeFromTheDefaultUntilLoginThenFromTheStoresDocument()
        {
            Store.Fresh();
            var host = Desktop.Start();
            try
            {
                host.Until(() => host.Shows("ctrlLogin"), "the login panel");
                // Before any login, the text is the built-in default.
                Assert.Equal("Inicia sesión para descargar tus películas y series.", host.Text("ctrlLogin/txtLoginInfo"));
                host.LogIn(keep: true);
            }
            finally
            {
                host.Quit();
            }

            host = Desktop.Start(keepStore: true);
            try
            {
                // On the next start, the kept session's store texts replace the default. Both this
                // text and the logout item's content come from the store's document.
                host.Until(() => host.Text("ctrlLogin/txtLoginInfo") == "Inicia sesión con tu cuenta de la tienda para descargar tus películas y series.", "the store's texts");
                Assert.Equal("Cerrar sesión", host.OnUI(() => ((ListBoxItem)host.Find("ctrlHeader/lbiLogout")).Content));
            }
            finally
            {
                host.Quit();
            }
        }
    }

    /// <summary>Reading and driving the desktop UI in tests.</summary>
    internal static class Ui
    {
        public const string Ana = "ana@videoportal.test";

        /// <summary>
        /// The element must be a TextBlock; any other type throws InvalidCastException.
        /// </summary>
        public static string Text(this Host host, string path) => host.OnUI(() => ((TextBlock)host.Find(path)).Text);

        /// <summary>The element is there, and it and every element above it are visible.</summary>
        public static bool Shows(this Host host, string path) => host.OnUI(() =>
        {
            FrameworkElement e = host.Find(path);
            bool shown = e != null;
            for (; e != null; e = e.Parent as FrameworkElement) shown &= e.Visibility == Visibility.Visible;
            return shown;
        });

        /// <summary>The main page's login panel state is open.</summary>
        public static bool LoginOpen(this Host host) =>
            PlayerOOB.Helper.VisualStateHelper.IsCurrent(host.Find("userControl/LayoutRoot"), "LoginOpenState");

        /// <summary>
        /// Null when the button's content is not a string.
        /// </summary>
        public static string UserName(this Host host) => host.OnUI(() => ((Button)host.Find("ctrlHeader/btnUserOptions")).Content as string);

        /// <summary>Ana logs in from the login panel, keeping the session when keep.</summary>
        public static void LogIn(this Host host, bool keep = false)
        {
            host.Until(() => host.Shows("ctrlLogin"), "the login panel");
            host.Type("ctrlLogin/txtUserName", Ana);
            host.Type("ctrlLogin/txtPassword", "Prueba123");
            // The keep-session box is clicked only when asked, and before btnLogin, so the login
            // is sent with it ticked.
            if (keep) host.Click("ctrlLogin/chkSessionKeepAlive");
            host.Click("ctrlLogin/btnLogin");
            host.Until(() => host.UserName() == "Ana Lopez" && !host.Shows("ctrlLogin"), "the user's name in the header");
        }
    }
}

using System.Windows;
using System.Windows.Controls;
using Xunit;

namespace PlayerOOB.Tests
{
    [Collection("Store")]
    public class DesktopStartTests
    {
        [Fact]
        public void FreshStartOpensTheLoginPanelWithTheStoreTexts()
        {
            Store.Fresh();
            var host = Desktop.Start();
            try
            {
                host.Until(() => VisualStateHelper("LoginOpenState"), "the login panel");
                Assert.Equal("Centro de descargas", host.OnUI(() => ((TextBlock)host.Find("ctrlLogin/txtLoginTitle")).Text));
                Assert.Equal(Visibility.Collapsed, host.OnUI(() => host.Find("ctrlMessage").Visibility));
            }
            finally
            {
                host.Quit();
            }

            bool VisualStateHelper(string state) => PlayerOOB.Helper.VisualStateHelper.IsCurrent(host.Find("userControl/LayoutRoot"), state);
        }
    }
}

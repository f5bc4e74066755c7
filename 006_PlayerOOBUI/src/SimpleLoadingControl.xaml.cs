/*
 * Loops a loading animation: once the control is loaded, it takes the storyboard from its
 * resources, makes it repeat forever and starts it.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace PlayerOOB.UI
{
    public partial class SimpleLoadingControl : UserControl
    {
        public SimpleLoadingControl()
        {
            InitializeComponent();

            Loaded += LoadingControl_Loaded;
        }

        private void LoadingControl_Loaded(object sender, RoutedEventArgs e)
        {
            var storyboard = Resources["animacionCargando"] as Storyboard;
            storyboard.RepeatBehavior = RepeatBehavior.Forever;
            storyboard.Begin();
        }
    }
}

/*
 * Starts the control's loading animation in an endless loop once the control is loaded.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace PlayerOOB.UI
{
    public partial class SpinnerControl : UserControl
    {
        public SpinnerControl()
        {
            InitializeComponent();
            Loaded += new RoutedEventHandler(SpinnerControl_Loaded);
        }

        void SpinnerControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Finds the storyboard by its XAML resource key and forces it to repeat forever,
            // whatever its own repeat setting.
            Storyboard sb = Resources["animacionCargando"] as Storyboard;
            sb.RepeatBehavior = System.Windows.Media.Animation.RepeatBehavior.Forever;
            sb.Begin();            
        }
    }
}

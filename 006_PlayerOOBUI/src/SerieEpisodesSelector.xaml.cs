/*
 * Episode selector control that enters its loading visual state, with transitions, as soon as it
 * is constructed.
 */
using System.Windows;
using System.Windows.Controls;

namespace PlayerOOB.UI {
    public partial class SerieEpisodesSelector : UserControl
    {
        public SerieEpisodesSelector()
        {
            InitializeComponent();

            VisualStateManager.GoToState(this, "onSerieEpisodesLoading", true);
        }
    }
}

/*
 * Shows the loading view defined in its markup; the Loaded handler it subscribes has an empty
 * body, so only InitializeComponent runs.
 */
using System.Windows;
using System.Windows.Controls;
using PlayerOOB.UI;
using GalaSoft.MvvmLight.Ioc;
using PlayerOOB.UI.Service.ServiceInterface;

namespace PlayerOOB.UI
{
    public partial class LoadingControl : UserControl
    {
        public LoadingControl()
        {
            InitializeComponent();
            this.Loaded += new RoutedEventHandler(LoadingControl_Loaded);
        }

        #region Events UI
        
        void LoadingControl_Loaded(object sender, RoutedEventArgs e)
        {
        }
        #endregion
    }
}

/*
 * Starts the application in one of two ways, depending on whether it runs out of browser. Out of
 * browser, it starts an update check and shows a BaseMEF that holds the assembly version. In the
 * browser, it shows a MainPage built from the hosting page's init parameters. Update results,
 * startup, exit and unhandled exceptions are all logged, and out of browser the update notice and
 * exception messages are passed on to the BaseMEF.
 */
using System;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using PlayerOOB.Helper;

namespace PlayerOOB.Base
{
    public partial class App : Application
    {

        public App()
        {
            // Startup is raised after this constructor returns, so every handler has to be
            // attached here for the first events to reach it.
            this.Startup += this.Application_Startup;
            this.CheckAndDownloadUpdateCompleted += new CheckAndDownloadUpdateCompletedEventHandler(App_CheckAndDownloadUpdateCompleted);
            this.Exit += this.Application_Exit;
            this.UnhandledException += this.Application_UnhandledException;

            InitializeComponent();

        }

        //New version?
        private void App_CheckAndDownloadUpdateCompleted(object sender, CheckAndDownloadUpdateCompletedEventArgs e)
        {
            if (e.UpdateAvailable)
            {
                LogHelper.SaveLog("App: NewVersion");

                // The update result arrives later as an event, and RootVisual is a BaseMEF only on
                // the out-of-browser path, so the type test keeps other roots from being cast.
                if (this.RootVisual is BaseMEF)
                {
                    BaseMEF bm = (BaseMEF)this.RootVisual;
                    bm.notifyNewVersion();
                }
                
            }
            else if (e.Error != null)
            {
                LogHelper.SaveLog("App: NewVersion Error");
            }
            else
            {
                LogHelper.SaveLog("App: CurrentVersion");
            }
        }

        private void Application_Startup(object sender, StartupEventArgs e)
        {
            if (Application.Current.IsRunningOutOfBrowser)
            {
                //New version?
                this.CheckAndDownloadUpdateAsync();

                LogHelper.IsOOB = true;

                // The version from Version() goes to BaseMEF, which stores it on the UI page.
                this.RootVisual = new BaseMEF(Version());

            }
            else
            {
                LogHelper.IsOOB = false;
                this.RootVisual = new MainPage(Application.Current.Host.InitParams);
            }
            
            LogHelper.SaveLog(String.Format("App: Startup: OOB ({0})", LogHelper.IsOOB));
            LogHelper.SaveLog(String.Format("App: Version: {0}", Version()));
        }

        private void Application_Exit(object sender, EventArgs e)
        {
            LogHelper.SaveLog("App: Exit");

        }

        private void Application_UnhandledException(object sender, ApplicationUnhandledExceptionEventArgs e)
        {
            
            // The exception is marked handled only when no debugger is attached, so under a
            // debugger the runtime still surfaces it.
            if (!System.Diagnostics.Debugger.IsAttached)
            {
                
                // NOTE: This will allow the application to continue running after an exception has been thrown
                // but not handled. 
                e.Handled = true;
                Deployment.Current.Dispatcher.BeginInvoke(delegate { ReportErrorToDOM(e); });
                

            }
            // Out of browser, RootVisual is the BaseMEF set in Application_Startup, and BaseMEF
            // forwards the message to its page's error view.
            if (Application.Current.IsRunningOutOfBrowser)
            {
                ((BaseMEF)this.RootVisual).ShowErrorPage(e.ExceptionObject.Message);

                LogHelper.SaveLog("App: ", e.ExceptionObject);
                
            }
        }

        private void ReportErrorToDOM(ApplicationUnhandledExceptionEventArgs e)
        {
            try
            {
                string errorMsg = e.ExceptionObject.Message + e.ExceptionObject.StackTrace;
                errorMsg = errorMsg.Replace('"', '\'').Replace("\r\n", @"\n");
            }
            catch (Exception)
            {
            }
        }

        private string Version()
        {
            Assembly SLAssembly = Assembly.GetExecutingAssembly();
            string FullASSname = SLAssembly.FullName.Split(',')[1];
            return FullASSname.Split('=')[1];
        }
        

    }
}

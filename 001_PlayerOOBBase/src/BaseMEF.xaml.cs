using System;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Messaging;
using System.ComponentModel.Composition;
using System.Net;
using System.Windows.Resources;
using System.IO;
using PlayerOOB.Helper;

namespace PlayerOOB.Base
{
    public partial class BaseMEF : UserControl
    {

        private UIElement element;
        private string version;
        private PlayerOOB.UI.ParametersUI parameters;

        /// <summary>
        /// The version comes from App and is handed on to MainPage.VersionApp before the page is
        /// built.
        /// </summary>
        public BaseMEF(string version)
        {
            InitializeComponent();

            this.version = version;

            //to work!! 
            CompositionInitializer.SatisfyImports(this);
            
            // Only the desktop copy builds the page; in the browser this control stays empty.
            if (Application.Current.IsRunningOutOfBrowser)
            {
                initFromSameProject();
            }
            
        }

        private void initFromSameProject()
        {
            LogHelper.SaveLog("BaseMEF:initFromSameProject");
            parameters = new PlayerOOB.UI.ParametersUI();

            //To allow only one instance
            try
            {
                // Only one receiver may listen on a given name, so a second running copy gets
                // ListenFailedException and the page learns another instance is open.
                LocalMessageReceiver receiver = new LocalMessageReceiver("singleinstance");
                receiver.Listen();

                //OK
                parameters.AlreadyRunning = false;
            }
            catch (ListenFailedException)
            {
                parameters.AlreadyRunning = true;
            }

            //Save version
            PlayerOOB.UI.MainPage.VersionApp = version;

            //From the same project
            element = new PlayerOOB.UI.MainPage(parameters);

            if (element != null)
            {
                LayoutRoot.Children.Add(element);

                LogHelper.SaveLog("BaseMEF:initFromSameProject: Add PlayerOOB.UI.MainPage");
            }
        }

        private void wc_OpenReadCompleted(object sender, OpenReadCompletedEventArgs e)
        {
        }

        //Obtener del XAP, el objeto
        private UIElement GetUIElementFromXap(OpenReadCompletedEventArgs e, string applicationName, string control)
        {
            //Se carga la dll del xap
            StreamResourceInfo RI = Application.GetResourceStream(
                new StreamResourceInfo(e.Result, null),
                new Uri(String.Format("{0}.dll", applicationName), UriKind.Relative));

            //Se prepara el assemblie para ser ejecutado
            AssemblyPart ap = new AssemblyPart();
            // Loads the DLL named applicationName from the XAP stream; CreateInstance gives null
            // when the type is missing, and the as-cast gives null when it is not a UIElement.
            Assembly _assembly = ap.Load(RI.Stream);

            //Se obtiene el control que está en la dll
            UIElement element = _assembly.CreateInstance(String.Format("{0}.{1}", applicationName, control)) as UIElement;

            return element;
        }

        /// <summary>
        /// Does nothing until initFromSameProject has created the page. The flag is also kept on
        /// the page's parameters, which it shows again, translated, once the APA document arrives.
        /// </summary>
        public void notifyNewVersion()
        {
            if (element != null)
            {
                this.parameters.UpdateAvailable = true;
                PlayerOOB.UI.ParametersUI parameters = new PlayerOOB.UI.ParametersUI(false, true);


                ((PlayerOOB.UI.MainPage)element).showErrorPage(parameters);
            }
        }

        /// <summary>
        /// Requires element to be set; called before initFromSameProject it would throw.
        /// </summary>
        public void ShowErrorPage(string error)
        {
            ((PlayerOOB.UI.MainPage)element).showErrorPage(error);
        }


    }
}

/*
 * An exported part that names a XAP file, an assembly inside it and a control type, all fixed in
 * the constructor.
 */
using System.ComponentModel.Composition;

namespace PlayerOOB.Base
{
    [Export]
    public class MEFPlugin
    {
        public string xap { get; set; }
        public string applicationName { get; set; }
        public string control { get; set; }

        [ImportingConstructor]
        public MEFPlugin()
        {
            this.xap = "PlayerOOB.UI.xap";
            this.applicationName = "PlayerOOB.UI";
            this.control = "MainPage";
        }
    }
}

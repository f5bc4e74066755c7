/*
 * Opens a URL from code by setting the link target and running the hyperlink's own click handling;
 * the one-argument form uses _blank.
 */
using System;
using System.Windows.Controls;

namespace PlayerOOB.UI
{
    public class HyperlinkButtonWrapper : HyperlinkButton
    {

        public void OpenURL(Uri url, string targetName)
        {
            this.NavigateUri = url;
            this.TargetName = targetName;
            base.OnClick();
        }

        public void OpenURL(Uri url)
        {
            this.OpenURL(url, "_blank");
        }
    }
}

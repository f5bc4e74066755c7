/*
 * Translates a key by calling the page JavaScript function named by StaticTranslatorHelper. Any
 * failure, including an unset name or a null result, returns the key itself.
 */
using System.Windows.Controls;
using System.Windows.Browser;

namespace PlayerOOB.UI
{
    public class BasePlayer
    {
        public static string StaticTranslatorHelper { get; set; }

        public static string StaticTranslate(string key) 
        {
            try
            {
                ScriptObject objWin = HtmlPage.Window;
                return objWin.Invoke(StaticTranslatorHelper, key).ToString();
            }
            catch
            {
                return key;
            }
        }
    }
}

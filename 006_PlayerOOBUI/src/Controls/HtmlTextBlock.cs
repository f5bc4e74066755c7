using System.Text.RegularExpressions;
using System.Windows.Controls;

namespace PlayerOOB.UI.Controls
{
    /// <summary>
    /// Shows a line of simple HTML (the subtitles): &lt;br&gt; breaks the line, other tags are dropped.
    /// </summary>
    public class HtmlTextBlock : UserControl
    {
        private readonly TextBlock textBlock = new TextBlock();
        private string text;

        public HtmlTextBlock()
        {
            Content = textBlock;
        }

        public string Text
        {
            get { return text; }
            set
            {
                text = value;
                string lines = Regex.Replace(value ?? "", @"<br\s*/?>", "\n", RegexOptions.IgnoreCase);
                textBlock.Text = Regex.Replace(lines, "<[^>]*>", "").TrimEnd('\n');
            }
        }
    }
}

/*
 * Wraps an image path or URI string and turns it into a BitmapImage on demand; both members are
 * virtual, so a subclass can supply its own string or bitmap.
 */
using System;
using System.Windows.Media.Imaging;
using System.Diagnostics.Contracts;

namespace PlayerOOB.Data
{
	public class ImageProperty
	{
		public ImageProperty()
		{
		}

		public ImageProperty(string filename)
		{
			AsString = filename;
		}

		public virtual string AsString { get; set; }

        public virtual BitmapImage AsBitmap
        {
            get
            {
                // A null or empty string returns null, and a string that Uri rejects is caught and
                // also returns null.
                try
                {
                    var fileNameAsString = this.AsString;
                    BitmapImage bitmapImage = null;
                    if (!String.IsNullOrEmpty(fileNameAsString))
                    {
                        Contract.Assert(!String.IsNullOrEmpty(fileNameAsString));
                        bitmapImage = new BitmapImage(new Uri(fileNameAsString, UriKind.RelativeOrAbsolute));
                    }
                    return bitmapImage;
                }
                catch
                {
                    return null;
                }
            }
        }

		public override string ToString()
		{
			return AsString;
		}
	}
}

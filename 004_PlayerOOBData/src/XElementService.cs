/*
 * Static helpers that read typed values from XML elements that may be missing. The int and double
 * readers test the text with isNumeric, which tries a double parse in the current culture, then
 * parse it and catch any exception, so the default stands on failure.
 */
using System;
using System.Xml.Linq;
using System.Globalization;

namespace PlayerOOB.Data
{
    public class XElementService
    {        
        public static bool GetXElementBoolValue(XElement element)
        {
            // Missing elements and unrecognized text give false; the words are compared in lower
            // case, so TRUE and S also count.
            bool value = false;

            if (element != null)
            {
                // The test parses as a double in the current culture, so the value is read as one
                // too: "2147483648" is beyond int and still true.
                if (isNumeric(element.Value, NumberStyles.Integer))
                {
                    double i = double.Parse(element.Value, NumberStyles.Integer);
                    value = i != 0;
                }
                else if (element.Value.ToLower() == "s" || element.Value.ToLower() == "true" || element.Value.ToLower() == "verdadero")
                {
                    value = true;
                }
            }

            return value;
        }

        public static string GetXElementStringValue(XElement element)
        {
            // The explicit string conversion yields null for a null element rather than throwing.
            return (string)element;
        }

        public static int GetXElementIntValue(XElement element)
        {
            return GetXElementIntValue(element, 0);
        }

        public static int GetXElementIntValue(XElement element, int defaultValue)
        {
            int value = defaultValue;

            try
            {
                if (element != null && element.Value != null)
                {
                    if (isNumeric(element.Value, NumberStyles.Integer))
                    {
                        // isNumeric accepts values beyond int, so 2147483648 passes the test,
                        // int.Parse overflows, and the catch leaves the default.
                        value = int.Parse(element.Value);
                    }
                }
            }
            catch { }

            return value;
        }
        public static double GetXElementDoubleValue(XElement element, double defaultValue)
        {
            double value = defaultValue;

            try
            {
                if (element != null)
                {
                    if (isNumeric(element.Value, NumberStyles.Float))
                    {
                        // The test uses the current culture but the parse uses
                        // Environment.ApiCultureInfo; if they disagree and parsing throws, the
                        // default is kept.
                        value = Double.Parse(element.Value,Environment.ApiCultureInfo);
                    }
                }
            }
            catch { }

            return value;
        }
            
        public static double GetXElementDoubleValueDecimals(XElement element, double defaultValue)
        {
            double value = defaultValue;

            try
            {
                if (element != null)
                {
                    if (isNumeric(element.Value, NumberStyles.Float))
                    {
                        value = Double.Parse(element.Value, Environment.ApiCultureInfo);
                    }
                    else
                    {
                        // When the first test fails, every dot becomes a comma and the test and
                        // parse are retried, so 1.5 is tried again as 1,5.
                        string dot = element.Value.Replace(".", ",");
                        if (isNumeric(dot, NumberStyles.Float))
                        {
                            value = Double.Parse(dot, Environment.ApiCultureInfo);
                        }
                    }
                }
            }
            catch {}

            return value;
        }
        /// <summary>
        /// Only reports whether the text parses; the parsed value is thrown away.
        /// </summary>
        private static bool isNumeric(string val, System.Globalization.NumberStyles NumberStyle)
        {
            Double result;
            return Double.TryParse(val, NumberStyle, CultureInfo.CurrentCulture, out result);
        }
    }
}

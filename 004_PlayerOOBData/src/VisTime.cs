/*
 * Holds viewing-time figures for a media item: whether it was viewed, its duration, and the last
 * and maximum positions, each with a progress value against a maximum. Instances are filled from
 * XML by LoadFromXmlService or copied from another VisTime by LoadFromObjectService.
 */
using System;
using System.Xml.Linq;
using System.Windows.Controls;
using System.Windows;
using System.Windows.Threading;
using System.Windows.Browser;

namespace PlayerOOB.Data
{
    public class VisTimeData
    {
        public int Seconds { get; set; }
        public int Minutes { get; set; }
        public string Time { get; set; }
    }

    /// <summary>
    /// Adds a date and a progress value with its maximum to the shared seconds, minutes and text.
    /// </summary>
    public class VisTimeDataProgress : VisTimeData
    {
        public string Date { get; set; }
        public int Progress { get; set; }
        public int MaxProgress { get; set; }
    }

    public class VisTime
    {
        public XElement xml;
        public bool Viewed { get; set; }
        public VisTimeData Duration { get; set; }
        public VisTimeDataProgress Last { get; set; }
        public VisTimeDataProgress Max { get; set; }

        public VisTime(ProviderType providerType, XElement source)
        {
            LoadFromXmlService.Load(providerType, source, this);
        }

        public VisTime(VisTime source)
        {
            LoadFromObjectService.Load(source, this);
        }
    }
}

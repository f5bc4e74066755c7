/*
 * Abstract base for scriptable content records. The XML constructor fills shared properties
 * through LoadFromXmlService and then calls the subclass Fill hook on the same node, while the
 * copy constructor takes values from another instance through LoadFromObjectService. Every public
 * property is marked ScriptableMember, so browser script can read them through the HTML bridge.
 * Date keeps only the calendar day, and the two string properties format that day.
 */
using System;
using System.Windows.Browser;
using System.Xml.Linq;

namespace PlayerOOB.Data
{
    public abstract class DataCommon
    {
        /// <summary>
        /// Backing value for Date; it may hold a time of day, which the getter drops.
        /// </summary>
        private DateTime _Date;
        public DataCommon() { }

         public DataCommon(ProviderType providerType, XElement source)
        {
            LoadFromXmlService.Load(providerType, source, this);
            // Fill runs after the shared load, and because it is called from a base constructor it
            // runs before any constructor body of the derived class.
            Fill(source);
        }

        public DataCommon(DataCommon source)
        {
            // Unlike the XML constructor, this path never calls Fill.
            LoadFromObjectService.Load(source, this);
        }


        [ScriptableMember]
        public virtual int Id { get; set; }
        [ScriptableMember]
        public virtual int Position { get; set; }
        [ScriptableMember]
        public virtual string Title { get; set; }
        [ScriptableMember]
        public virtual string Description { get; set; }
        [ScriptableMember]
        public virtual string LargeDescription { get; set; }
        [ScriptableMember]
        public virtual int CopyrightId { get; set; }
        [ScriptableMember]
        public virtual string CopyrightImage { get; set; }
        [ScriptableMember]
        public virtual string CopyrightImageAlt { get; set; }
        [ScriptableMember]
        public virtual ImageProperty ImageLarge { get; set; }
        [ScriptableMember]
        public virtual string ImageLargeAlt { get; set; }
        [ScriptableMember]
        public virtual ImageProperty ImageMedium { get; set; }
        [ScriptableMember]
        public virtual string ImageMediumAlt { get; set; }
        [ScriptableMember]
        public virtual ImageProperty ImageSmall { get; set; }
        [ScriptableMember]
        public virtual string ImageSmallAlt { get; set; }
        [ScriptableMember]
        public virtual ImageProperty ImageBackground { get; set; }
        [ScriptableMember]
        public virtual string ImageBackgroundAlt { get; set; }
        [ScriptableMember]
        public virtual string Duration { get; set; }
        [ScriptableMember]
        public virtual ExtendedDataCommon ExtendedCommon { get; set; }
        [ScriptableMember]
        public virtual WasPurchased WasPurchased { get; set; }
        [ScriptableMember]
        public virtual OneOffer OneOffer { get; set; }
        [ScriptableMember]
        public virtual VisTime VisTime { get; set; }
        [ScriptableMember]
        public virtual DateTime Date{
            get{
                // Round-trips through the current culture's short date text to drop the time, so a
                // value stored at 18:30 comes back at midnight of the same day.
                return DateTime.Parse(_Date.ToShortDateString());                
            }
            set{
                _Date = value;
            }
        }
        [ScriptableMember]
        public virtual string DateString
        {
            get
            {
                return Date.ToShortDateString();
            }

        }        
        [ScriptableMember]
        public virtual string DateStringShort
        {
            get
            {
                // The custom format gives a two-digit day, month and year; the slash takes the
                // current culture's date separator.
                return string.Format("{0:dd/MM/yy}",Date);
            }

        }        
        [ScriptableMember]
        public virtual int ViewsCount { get; set; }
        [ScriptableMember]
        public virtual int VotesCount { get; set; }
        [ScriptableMember]
        public virtual double VotesRanking { get; set; }
        /// <summary>
        /// Only code in this assembly can set the type.
        /// </summary>
        [ScriptableMember]
        public virtual DataCommonType CommonType { get; internal set; }
        [ScriptableMember]
        public virtual string FormatTypes { get; set; }
        [ScriptableMember]
        public virtual string Live_Ref { get; set; }
        [ScriptableMember]
        public virtual string TitleUri { get; set; }
        protected abstract void Fill(XElement node);
    }
}

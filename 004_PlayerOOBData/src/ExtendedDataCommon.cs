/*
 * Plain data holders for an item's extended metadata: keywords, genres, roles with talents,
 * format, media and device rights. ExtendedDataCommon is filled either from XML through
 * LoadFromXmlService followed by the Fill hook, or from another instance through
 * LoadFromObjectService. The parameterless constructor leaves every member at its default.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml.Linq;

namespace PlayerOOB.Data
{
	public class ExtendedDataGenre
	{
		public int Id { get; set; }
		public string Name { get; set; }
		public string Desc { get; set; }
	}

	public class ExtendedDataRoleTalent
	{
		public int Id { get; set; }
		public string Name { get; set; }
		public string SurName { get; set; }
		public string FullName { get; set; }
	}

	public class ExtendedDataRole
	{
		public int Id { get; set; }
		public string Name { get; set; }
		public string Desc { get; set; }
		public ObservableCollection<ExtendedDataRoleTalent> Talents;
	}

	public class ExtendedDataKeyword
	{
		public int Id { get; set; }
		public string Name { get; set; }
		public string Desc { get; set; }
	}

	public class ExtendedDataRight
	{
		public int Id { get; set; }
		public string Desc { get; set; }
		public string Type { get; set; }
	}

	public class ExtendedDataRightsDevice
	{
		public bool Capable { get; set; }
		public ObservableCollection<ExtendedDataRight> Rights { get; set; }
	}

	public class ExtendedDataCommon
	{
		public bool IsEnabled { get; set; }
		public ObservableCollection<ExtendedDataKeyword> Keywords { get; set; }
		public ObservableCollection<ExtendedDataGenre> Genres { get; set; }
		public ObservableCollection<ExtendedDataRole> Roles { get; set; }
		public ExtendedDataFormat Format { get; set; }
		public ExtendedDataMedia Media { get; set; }
		public ExtendedDataRightsDevice RightsDevice { get; set; }

		public ExtendedDataCommon()
		{
		}

		public ExtendedDataCommon(ProviderType providerType, XElement source)
		{
			LoadFromXmlService.Load(providerType, source, this);
			// Fill runs after the service load, so an override sees the loaded values; because it
			// is virtual and called from the constructor, it runs before a subclass constructor
			// body.
			Fill(source);
		}

		public ExtendedDataCommon(ExtendedDataCommon source)
		{
			LoadFromObjectService.Load(source, this);
		}

		public virtual void Fill(XElement parentCommon)
		{

		}

        /// <summary>
        /// Text with a colon goes through TimeSpan.Parse, so "01:30" means one hour thirty minutes,
        /// giving 5400; "90" gives 90; null gives 0; other text throws FormatException.
        /// </summary>
        private double secondsFromString(String seconds)
        {
            if (seconds != null)
            {
                if (seconds.Contains(":"))
                    return TimeSpan.Parse(seconds).TotalSeconds;
                else
                    return double.Parse(seconds);
            }
            else
                return 0;
        }

	}
}

/*
 * Holds groups related to an item; the list starts empty, then LoadFromXmlService.Load receives
 * this instance, the XML and max (default 20).
 */
using System.Diagnostics.Contracts;
using System.Collections.Generic;
using System.Xml.Linq;

namespace PlayerOOB.Data
{
	public class RelatedGroups
	{
		private List<Group> _groups;
		public List<Group> Groups
		{
			get { return _groups; }
		}

		public RelatedGroups(ProviderType providerType, XElement source, int max = 20)
		{
			_groups = new List<Group>();
            LoadFromXmlService.Load(providerType, source, this, max);
		}
	}
}

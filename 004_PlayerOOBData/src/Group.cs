/*
 * Group is a DataCommon whose current state is judged against the player's active group id.
 */
using System.Xml.Linq;
using System.Windows;
using System.Diagnostics.Contracts;

namespace PlayerOOB.Data
{
     public class Group : DataCommon
	{
		public DynamicData dynamicData;
		public event RoutedEventHandler DataLoaded;

		[Pure]
		public bool IsCurrent
		{
			get
			{
                      // int.Parse throws on a null or non-numeric group_id; a group_id of "42"
                      // marks only the Group whose Id is 42 as current.
                      if(int.Parse(PlayerMedia.Current.Response.group_id) == this.Id)
                      {
                          return true;
                      }

				return false;
			}
		}

		public Group()
		{
            this.CommonType = DataCommonType.Group;
		}

		public Group(ProviderType providerType, XElement source)
			: base(providerType, source)
		{
            this.CommonType = DataCommonType.Group;
		}

		public Group(Group common)
			: base(common)
		{
            this.CommonType = DataCommonType.Group;
		}

		protected override void Fill(XElement node)
		{
		}
	}
}

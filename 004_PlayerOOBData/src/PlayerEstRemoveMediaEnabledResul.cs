/*
 * Parses a PlayerEstRemoveMediaEnabled reply. The status is read from the root and throws on a
 * non-zero value, then the entry child gives the user id and the whole root fills the response
 * with its download list. Any failure is rethrown as PlayerEstRemoveMediaEnabledResulException,
 * which keeps the service code only for status errors.
 */
using System;
using System.Xml.Linq;
using System.Collections.ObjectModel;

namespace PlayerOOB.Data
{
	public class PlayerEstRemoveMediaEnabledResulStatus : ResulStatus
	{
		public PlayerEstRemoveMediaEnabledResulStatus(ProviderType providerType, XElement source) : base(providerType, source)
		{
			if (this.status != 0) throw new PlayerEstRemoveMediaEnabledResulStatusException(this.code, this.error);
		}
	}
	public class PlayerEstRemoveMediaEnabledResulEntry
	{
		public int user_id { get; set; }
		public PlayerEstRemoveMediaEnabledResulEntry(ProviderType providerType, XElement source)
		{
			LoadFromXmlService.Load(providerType, source, this);
		}
	}
	public class PlayerEstRemoveMediaEnabledResulResponse
	{
        public ObservableCollection<MediaDownload> DownloadList { get; set; }			
		public PlayerEstRemoveMediaEnabledResulResponse(ProviderType providerType, XElement source)
		{
            // Created before Load runs, so the collection exists when the object is filled.
            this.DownloadList = new ObservableCollection<MediaDownload>();
            LoadFromXmlService.Load(providerType, source, this);
		}
	}

	public class PlayerEstRemoveMediaEnabledResul
	{
		public PlayerEstRemoveMediaEnabledResulEntry entry { get; set; }
		public PlayerEstRemoveMediaEnabledResulStatus status { get; set; }
		public PlayerEstRemoveMediaEnabledResulResponse response { get; set; }
		public PlayerEstRemoveMediaEnabledResul(ProviderType providerType, XElement source)
		{
			try
			{
				this.status = new PlayerEstRemoveMediaEnabledResulStatus(providerType, source);
				this.entry = new PlayerEstRemoveMediaEnabledResulEntry(providerType, source.Element("entry"));
				// Unlike entry, the response is loaded from the root element, not from a response
				// child.
				this.response = new PlayerEstRemoveMediaEnabledResulResponse(providerType, source);
			}
			catch (PlayerEstRemoveMediaEnabledResulStatusException ex1)
			{
				// Status errors keep their code and message; other exceptions are wrapped whole.
				throw new PlayerEstRemoveMediaEnabledResulException(ex1.Code, ex1.Message);
			}
            catch (Exception ex)
            {
                throw new PlayerEstRemoveMediaEnabledResulException(ex);
            }
		}
	}
}

/*
 * Wraps the static RtfHelper as a service that converts RTF text to plain text or HTML.
 */
using Daldevel.RemoteDesktopManager.Business;
namespace Daldevel.RemoteDesktopManager.Services
{
	public class RtfHelperService : IRtfHelperService
	{
		/// <summary>
		/// Fixed identifier string for this service.
		/// </summary>
		public string ServiceName
		{
			get
			{
				return "RtfHelperService";
			}
		}

		public string ToText(string rtf)
		{
			return RtfHelper.ToText(rtf);
		}

		public string ToHtml(string rtf)
		{
			return RtfHelper.ToHtml(rtf);
		}
	}
}

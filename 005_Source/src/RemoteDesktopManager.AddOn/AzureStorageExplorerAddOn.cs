/*
 * Describes an Azure Storage Explorer session type that supports embedded display. It has a fixed
 * ID, name and icons. It does not override ConnectionCategory or AddOnVersion, so whatever the
 * base class gives applies. CreateEditor throws, so no editor comes from this class.
 */
using System;
using Core.Graphics;
using Daldevel.RemoteDesktopManager.Managers;

namespace RemoteDesktopManager.AddOn
{
	public class AzureStorageExplorerAddOn : BaseSessionAddOn3
	{
		public const string ADDON_ID = "{45CF16EE-81AF-42fd-8585-BDCB69E390A8}";

		public override string AddOnDescription
		{
			get { return "Azure Storage Explorer connection"; }
		}

		public override Guid AddOnID
		{
			// Must keep the same GUID text as ADDON_ID.
			get { return new Guid("{45CF16EE-81AF-42fd-8585-BDCB69E390A8}"); }
		}

		public override IImage LargeImage
		{
			get { return ImageResources.SessionAzureStorageLarge; }
		}

		public override string Name
		{
			get { return "Azure Storage Explorer"; }
		}

		public override IImage SmallImage
		{
			get { return ImageResources.SessionAzureStorageSmall; }
		}

		public override bool SupportEmbedded
		{
			get { return true; }
		}

		public override ISessionEditorUserControl CreateEditor()
		{
			throw new PlatformNotSupportedException();
		}
	}
}

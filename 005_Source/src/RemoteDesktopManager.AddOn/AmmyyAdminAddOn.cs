/*
 * Describes the AmmyyAdmin session type as a Remote-category add-on with fixed name, icons and ID.
 * Its settings travel as an XML parameter string owned by AmmyyAdminConfiguration. GetHost parses
 * that string and reads Host. SetHost parses it, replaces Host and serializes it again. No editor
 * can be created here because CreateEditor throws.
 */
using System;
using Core.Graphics;
using Daldevel.RemoteDesktopManager.Managers;

namespace RemoteDesktopManager.AddOn
{
	public class AmmyyAdminAddOn : BaseSessionAddOn3
	{
		public const string ADDON_ID = "{66F685DA-9EAB-47EA-9584-AB98BAA703B1}";

		public override string AddOnDescription
		{
			get { return "AmmyyAdmin, for administration over the Internet"; }
		}

		public override Guid AddOnID
		{
			// Holds the same GUID text as ADDON_ID, so a change to one must be made to the other.
			get { return new Guid("{66F685DA-9EAB-47EA-9584-AB98BAA703B1}"); }
		}

		public override string AddOnVersion
		{
			// Reads the version of the assembly holding the runtime type, so a subclass in another
			// assembly reports that assembly's version.
			get { return this.GetType().Assembly.GetName().Version.ToString(); }
		}

		public override SessionAddOnConnectionCategory ConnectionCategory
		{
			get { return SessionAddOnConnectionCategory.Remote; }
		}

		public override IImage LargeImage
		{
			get { return ImageResources.SessionAmmyyAdminLarge; }
		}

		public override string Name
		{
			get { return "AmmyyAdmin"; }
		}

		public override IImage SmallImage
		{
			get { return ImageResources.SessionAmmyyAdminSmall; }
		}

		/// <summary>
		/// Credential repository use is allowed, while direct credentials are turned off below.
		/// </summary>
		public override bool SupportCredentialRepository
		{
			get { return true; }
		}

		public override bool SupportCredentials
		{
			get { return false; }
		}

		public override ISessionEditorUserControl CreateEditor()
		{
			throw new PlatformNotSupportedException();
		}

		public override string GetHost(string parameters)
		{
			// For null or empty parameters FromXml returns a fresh configuration, so the result is
			// an empty string rather than null.
			return AmmyyAdminConfiguration.FromXml(parameters).Host;
		}

		public override string SetHost(string parameters, string host)
		{
			// Round-tripping through the configuration keeps ClientMode and StartMinimized as they
			// were; only Host changes.
			var configuration = AmmyyAdminConfiguration.FromXml(parameters);
			configuration.Host = host;

			return configuration.ToXml();
		}
	}
}

using System;
using System.Collections.Generic;
using System.IO;
using Core.Graphics;
using Daldevel.Drawing;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Services;
using Daldevel.Utils;
using Services.Android.Managers;

namespace Daldevel.RemoteDesktopManager.Managers
{
	public static class ImageManager
	{
		/// <summary>
		/// These four indices are fixed by the order of the first four Add calls in
		/// LoadConnectionImages: application-name key 0, its "_Running" key 1, Session_AddOn 2,
		/// GroupRoot 3. A miss therefore shows the generic add-on image. Reordering those calls
		/// silently changes what each constant points at.
		/// </summary>
		public const int GROUP_IMAGE_INDEX = 0;
		public const int GROUP_ROOT_IMAGE_INDEX = 3;
		public const int NOT_FOUND_IMAGE_INDEX = 2;
		public const int RUNNING_IMAGE_INDEX = 1;

		private const string ApplicationToolPrefix = "ApplicationTool_";

		private const string ContactPrefix = "Contact_";

		private const string CredentialResolverPrefix = "CredentialResolver_";

		private const string DataEntryPrefix = "DataEntry_";

		private const string DocumentPrefix = "Doc_";

		private const string Group = "_Group";

		private const string GroupRoot = "_GroupRoot";

		private const string GroupPrefix = "Group_";

		private const string NotFound = "_NotFound";

		private const string Running = "_Running";

		private const string SessionToolPrefix = "SessionTool_";

		private const string VPNPrefix = "VPN_";

		private static readonly Dictionary<string, int> ImageKeys;

		private static readonly List<IImage> LargeImages;

		private static readonly List<IImage> SmallImages;

		private static readonly IBaseConnectionTypeService<ConnectionType, ConnectionTypeDescriptor> ConnectionTypeService;

		private static readonly IBaseConnectionTypeService<ContactConnectionType, ContactTypeDescriptor> ContactTypeService;

		private static readonly IBaseConnectionTypeService<DataEntryConnectionType, DataEntryConnectionTypeDescriptor> DataEntryTypeService;

		private static readonly Dictionary<string, IImage> FaviconCache;

		private static readonly IBaseConnectionTypeService<GroupConnectionType, GroupConnectionTypeDescriptor> GroupTypeService;

		private static IImage grouplarge;

		private static IImage groupsmall;

		private static ImageList largeImageList;

		private static ImageList smallImageList;

		/// <summary>
		/// Gets an icon associated with an application.
		/// </summary>
		/// <value>The application large image.</value>
		public static IImage ApplicationLarge
		{
			get
			{
				return ApplicationManager.Descriptor.ApplicationLarge;
			}
		}

		/// <summary>
		/// Gets an icon associated with an application.
		/// </summary>
		/// <value>The application small image.</value>
		public static IImage ApplicationSmall
		{
			get
			{
				return ApplicationManager.Descriptor.ApplicationSmall;
			}
		}

		/// <summary>
		/// Gets the large group icon associated with the group connection type.
		/// </summary>
		/// <value>The large group image.</value>
		public static IImage GroupLarge
		{
			get
			{
				return grouplarge;
			}
			private set
			{
				grouplarge = value;
			}
		}

		/// <summary>
		/// Gets the small group icon associated with the group connection type.
		/// </summary>
		/// <value>The small group image.</value>
		public static IImage GroupSmall
		{
			get
			{
				return groupsmall;
			}
			private set
			{
				groupsmall = value;
			}
		}

		/// <summary>
		/// Gets the large icon list.
		/// </summary>
		/// <value>The large image list.</value>
		public static ImageList LargeImageList
		{
			get
			{
				return largeImageList;
			}
			private set
			{
				largeImageList = value;
			}
		}
		/// <summary>
		/// Gets the small icon list.
		/// </summary>
		/// <value>The small image list.</value>
		public static ImageList SmallImageList
		{
			get
			{
				return smallImageList;
			}
			private set
			{
				smallImageList = value;
			}
		}

		/// <summary>
		/// Gets the add on index in the ImageList associated with the specified Add-On subtype.
		/// </summary>
		public static int GetAddOnImageIndex(string connectionSubType)
		{
			string imageKey;
			if (string.IsNullOrEmpty(connectionSubType))
			{
				return NOT_FOUND_IMAGE_INDEX;
			}
			ConnectionType connectionType = ConnectionType.Session_AddOn;
			// The key has the form "SESSION_ADDON_<subtype>", matching the sub-image keys that
			// AddSubImages registers for the Session_AddOn descriptor. An unknown or empty subtype
			// yields slot 2, the generic add-on image.
			imageKey = string.Concat(connectionType.ToString(), "_", connectionSubType).ToUpper();
			return (ImageManager.ImageKeys.ContainsKey(imageKey) ? ImageManager.ImageKeys[imageKey] : NOT_FOUND_IMAGE_INDEX);
		}
		/// <summary>
		/// Gets the default large icon for the specified DataEntry connection type..
		/// </summary>
		/// <param name="connectionType">Type of the connection.</param>
		/// <param name="connectionSubType">Type of the connection sub.</param>
		public static IImage GetDefaultLargeImage(DataEntryConnectionType connectionType, string connectionSubType)
		{
			DataEntryConnectionTypeDescriptor descriptor = DataEntryTypeService.Find(connectionType, connectionSubType);
			if (descriptor == null)
			{
				return ImageResources.DataEntryAccountLarge;
			}
			return descriptor.GetLargeImage(connectionSubType);
		}

		/// <summary>
		/// Gets the default large icon for the specified connection type.
		/// </summary>
		/// <param name="connectionType">Type of the connection.</param>
		/// <param name="connectionSubType">Type of the connection sub.</param>
		public static IImage GetDefaultLargeImage(ConnectionType connectionType, string connectionSubType)
		{
			// Group and Sync are answered before any descriptor lookup. Group returns the
			// GroupLarge property, which the static constructor sets to the group folder image.
			if (connectionType == ConnectionType.Group)
			{
				return ImageManager.GroupLarge;
			}
			if (connectionType == ConnectionType.Sync)
			{
				return ImageResources.RibbonSyncLarge;
			}
			var descriptor = ConnectionTypeService.Find(connectionType, connectionSubType);
			if (descriptor == null)
			{
				// With no descriptor, add-on and template-group types keep their own fallback
				// icons; all other types get the generic session icon.
				if (connectionType == ConnectionType.Session_AddOn)
				{
					return ImageResources.SessionAddOnLarge;
				}
				if (connectionType == ConnectionType.TemplateGroup)
				{
					return ImageResources.RibbonTemplateGroupLarge;
				}
				return ImageResources.SessionLarge;
			}
			return descriptor.GetLargeImage(connectionSubType);
		}
		/// <summary>
		/// Gets the default large icon for the specified SessionTool connection type.
		/// </summary>
		/// <param name="connectionType">Type of the connection.</param>
		/// <param name="connectionSubType">Type of the connection sub.</param>
		public static IImage GetDefaultLargeImage(SessionToolConnectionType connectionType, string connectionSubType)
		{
			var descriptor = SessionToolTypeManager.Find(connectionType, connectionSubType);
			if (descriptor == null)
			{
				return ImageResources.MacroScriptSessionToolLarge;
			}
			return descriptor.GetLargeImage(connectionSubType);
		}
		/// <summary>
		/// Gets the default large icon for the specified Document connection type.
		/// </summary>
		/// <param name="connectionType">Type of the connection.</param>
		/// <param name="connectionSubType">Type of the connection sub.</param>
		public static IImage GetDefaultLargeImage(DocumentConnectionType connectionType, string connectionSubType)
		{
			var descriptor = DocumentTypeManager.Find(connectionType, connectionSubType);
			if (descriptor == null)
			{
				return ImageResources.DocumentDefaultLarge;
			}
			return descriptor.GetLargeImage(connectionSubType);
		}
		/// <summary>
		/// Gets the default large icon for the specified ApplicationTool connection type.
		/// </summary>
		/// <param name="connectionType">Type of the connection.</param>
		/// <param name="connectionSubType">Type of the connection sub.</param>
		public static IImage GetDefaultLargeImage(ApplicationToolConnectionType connectionType, string connectionSubType)
		{
			// ApplicationTool images are not available on this platform. Every call throws,
			// including the ones made from GetLargeImage(Connection) for Tool_Application
			// connections.
			throw new PlatformNotSupportedException();
		}
		/// <summary>
		/// Gets the default large icon for the specified DataEntryConnection.
		/// </summary>
		/// <param name="dataEntryConnection">The data entry connection.</param>
		public static IImage GetDefaultLargeImage(DataEntryConnection dataEntryConnection)
		{
			// Only an entry with exactly one connection type gets a descriptor image. Null, zero
			// or several types give the generic account image. The descriptor's default image is
			// used, not the one for the subtype.
			if (dataEntryConnection != null && dataEntryConnection.ConnectionTypes.Count == 1)
			{
				var descriptor = DataEntryTypeService.Find(dataEntryConnection.ConnectionTypes[0].DataEntryConnectionType, dataEntryConnection.ConnectionTypes[0].SubConnectionType);
				if (descriptor == null)
				{
					return ImageResources.DataEntryAccountLarge;
				}
				return descriptor.DefaultLargeImage;
			}
			return ImageResources.DataEntryAccountLarge;
		}
		/// <summary>
		/// Gets the default large icon for the specified Contact connection type.
		/// </summary>
		/// <param name="connectionType">Type of the connection.</param>
		/// <param name="connectionSubType">Type of the connection sub.</param>
		public static IImage GetDefaultLargeImage(ContactConnectionType connectionType, string connectionSubType)
		{
			var descriptor = ContactTypeService.Find(connectionType, connectionSubType);
			if (descriptor == null)
			{
				return ImageResources.ContactDefaultLarge;
			}
			return descriptor.GetLargeImage(connectionSubType);
		}
		/// <summary>
		/// Gets the default large icon for the specified CredentialResolver connection type.
		/// </summary>
		/// <param name="connectionType">Type of the connection.</param>
		/// <param name="connectionSubType">Type of the connection sub.</param>
		public static IImage GetDefaultLargeImage(CredentialResolverConnectionType connectionType, string connectionSubType)
		{
			var descriptor = CredentialTypeManager.Find(connectionType, connectionSubType);
			if (descriptor == null)
			{
				return ImageResources.CredentialDefaultLarge;
			}
			return descriptor.GetLargeImage(connectionSubType);
		}
		/// <summary>
		/// Gets the default large icon for the specified Group connection type.
		/// </summary>
		/// <param name="connectionType">Type of the connection.</param>
		/// <param name="connectionSubType">Type of the connection sub.</param>
		public static IImage GetDefaultLargeImage(GroupConnectionType connectionType, string connectionSubType)
		{
			var descriptor = GroupTypeService.Find(connectionType, connectionSubType);
			if (descriptor == null)
			{
				return ImageResources.GroupFolderLarge;
			}
			return descriptor.GetLargeImage(connectionSubType);
		}
		/// <summary>
		/// Gets the default large icon for the specified Vpn connection type.
		/// </summary>
		/// <param name="connectionType">Type of the connection.</param>
		/// <param name="connectionSubType">Type of the connection sub.</param>
		public static IImage GetDefaultLargeImage(VPNApplication connectionType, string connectionSubType)
		{
			var descriptor = ((IBaseConnectionTypeService<VPNApplication, Business.VPNTypeDescriptors.VPNTypeDescriptor>)Kernel.VPNService).Find(connectionType, connectionSubType);
			if (descriptor == null)
			{
				return ImageResources.VPNCustomLarge;
			}
			return descriptor.LargeImage;
		}

		/// <summary>
		/// Gets the default small icon for the specified Vpn connection type.
		/// </summary>
		/// <param name="connectionType">Type of the connection.</param>
		/// <param name="connectionSubType">Type of the connection sub.</param>
		public static IImage GetDefaultSmallImage(VPNApplication connectionType, string connectionSubType)
		{
			var descriptor = ((IBaseConnectionTypeService<VPNApplication, Business.VPNTypeDescriptors.VPNTypeDescriptor>)Kernel.VPNService).Find(connectionType, connectionSubType);
			if (descriptor == null)
			{
				return ImageResources.VPNCustomSmall;
			}
			return descriptor.SmallImage;
		}
		/// <summary>
		/// Gets the default small icon for the specified Contact connection type.
		/// </summary>
		/// <param name="connectionType">Type of the connection.</param>
		/// <param name="connectionSubType">Type of the connection sub.</param>
		public static IImage GetDefaultSmallImage(ContactConnectionType connectionType, string connectionSubType)
		{
			var descriptor = ContactTypeService.Find(connectionType, connectionSubType);
			if (descriptor == null)
			{
				return ImageResources.ContactDefaultSmall;
			}
			return descriptor.GetSmallImage(connectionSubType);
		}
		/// <summary>
		/// Gets the default small icon for the specified Group connection type.
		/// </summary>
		/// <param name="connectionType">Type of the connection.</param>
		/// <param name="connectionSubType">Type of the connection sub.</param>
		public static IImage GetDefaultSmallImage(GroupConnectionType connectionType, string connectionSubType)
		{
			var descriptor = GroupTypeService.Find(connectionType, connectionSubType);
			if (descriptor == null)
			{
				return ImageResources.GroupFolderSmall;
			}
			return descriptor.GetSmallImage(connectionSubType);
		}
		/// <summary>
		/// Gets the default small icon for the specified DataEntry connection type.
		/// </summary>
		/// <param name="connectionType">Type of the connection.</param>
		/// <param name="connectionSubType">Type of the connection sub.</param>
		public static IImage GetDefaultSmallImage(DataEntryConnectionType connectionType, string connectionSubType)
		{
			DataEntryConnectionTypeDescriptor descriptor = DataEntryTypeService.Find(connectionType, connectionSubType);
			if (descriptor == null)
			{
				return ImageResources.DataEntryAccountSmall;
			}
			return descriptor.GetSmallImage(connectionSubType);
		}
		/// <summary>
		/// Gets the default small icon for the specified DataEntryConnection.
		/// </summary>
		/// <param name="dataEntryConnection">The data entry connection.</param>
		public static IImage GetDefaultSmallImage(DataEntryConnection dataEntryConnection)
		{
			// Null, zero or several connection types fall back to the generic account image.
			if (dataEntryConnection != null && dataEntryConnection.ConnectionTypes.Count == 1)
			{
				var descriptor = DataEntryTypeService.Find(dataEntryConnection.ConnectionTypes[0].DataEntryConnectionType, dataEntryConnection.ConnectionTypes[0].SubConnectionType);
				if (descriptor == null)
				{
					return ImageResources.DataEntryAccountSmall;
				}
				return descriptor.DefaultSmallImage;
			}
			return ImageResources.DataEntryAccountSmall;
		}
		/// <summary>
		/// Gets the default small icon for the specified connection type.
		/// </summary>
		/// <param name="connectionType">Type of the connection.</param>
		/// <param name="connectionSubType">Type of the connection sub.</param>
		public static IImage GetDefaultSmallImage(ConnectionType connectionType, string connectionSubType)
		{
			// Group is answered before any descriptor lookup. Sync has no special case here and
			// goes through the descriptor service like other types.
			if (connectionType == ConnectionType.Group)
			{
				return ImageManager.GroupSmall;
			}
			var descriptor = ConnectionTypeService.Find(connectionType, connectionSubType);
			if (descriptor == null)
			{
				if (connectionType == ConnectionType.Session_AddOn)
				{
					return ImageResources.SessionAddOnSmall;
				}
				if (connectionType == ConnectionType.TemplateGroup)
				{
					return ImageResources.RibbonTemplateGroupSmall;
				}
				return ImageResources.SessionSmall;
			}
			return descriptor.GetSmallImage(connectionSubType);
		}
		/// <summary>
		/// Gets the default small icon for the specified SessionTool connection type.
		/// </summary>
		/// <param name="connectionType">Type of the connection.</param>
		/// <param name="connectionSubType">Type of the connection sub.</param>
		public static IImage GetDefaultSmallImage(SessionToolConnectionType connectionType, string connectionSubType)
		{
			var descriptor = SessionToolTypeManager.Find(connectionType, connectionSubType);
			if (descriptor == null)
			{
				return ImageResources.MacroScriptSessionToolSmall;
			}
			return descriptor.GetSmallImage(connectionSubType);
		}
		/// <summary>
		/// Gets the default small icon for the specified Document connection type.
		/// </summary>
		/// <param name="connectionType">Type of the connection.</param>
		/// <param name="connectionSubType">Type of the connection sub.</param>
		public static IImage GetDefaultSmallImage(DocumentConnectionType connectionType, string connectionSubType)
		{
			var descriptor = DocumentTypeManager.Find(connectionType, connectionSubType);
			if (descriptor == null)
			{
				return ImageResources.DocumentDefaultSmall;
			}
			return descriptor.GetSmallImage(connectionSubType);
		}
		/// <summary>
		/// Gets the default small icon for the specified ApplicationTool connection type.
		/// </summary>
		/// <param name="connectionType">Type of the connection.</param>
		/// <param name="connectionSubType">Type of the connection sub.</param>
		public static IImage GetDefaultSmallImage(ApplicationToolConnectionType connectionType, string connectionSubType)
		{
			// Always throws, including when reached from GetSmallImage(Connection) for
			// Tool_Application connections.
			throw new PlatformNotSupportedException();
		}
		/// <summary>
		/// Gets the default small icon for the specified CredentialResolver connection type.
		/// </summary>
		/// <param name="connectionType">Type of the connection.</param>
		/// <param name="connectionSubType">Type of the connection sub.</param>
		public static IImage GetDefaultSmallImage(CredentialResolverConnectionType connectionType, string connectionSubType)
		{
			var descriptor = CredentialTypeManager.Find(connectionType, connectionSubType);
			if (descriptor == null)
			{
				return ImageResources.CredentialDefaultSmall;
			}
			return descriptor.GetSmallImage(connectionSubType);
		}

		public static IImage GetFavicon(string website, IImage defaultImage, int timeout = 2000)
		{
			IImage image = null;
			var websiteKey = string.Empty;
			// Only the empty string short-cuts here. A null website reaches UriBuilder, which
			// throws; the catch then returns the default without caching, because no key was
			// built.
			if (website == "")
			{
				return defaultImage;
			}

			try
			{
				var uri = new System.UriBuilder(website) { Path = "favicon.ico" }.Uri.ToString();
				websiteKey = uri;

				// The cache also holds defaults stored after failures, so a site that failed once
				// is never fetched again for the life of the process.
				if (FaviconCache.TryGetValue(websiteKey, out IImage imageCached))
				{
					return imageCached;
				}

				var request = System.Net.WebRequest.Create(websiteKey);
				// WebRequest.Timeout is in milliseconds; the default 2000 gives each fetch two
				// seconds.
				request.Timeout = timeout;

				var webStream = request.GetResponse().GetResponseStream();
				using (webStream)
				{
					if (webStream == null)
					{
						FaviconCache.Add(websiteKey, defaultImage);
						return defaultImage;
					}

					image = BitmapWrapperUtils.FromStream(webStream);
					//In case the settings change, we do not want it to download images every time 
					FaviconCache.Add(websiteKey, image);
					return image;
				}	
			}
			catch (Exception e)
			{
				LogManager.LogDebug(e);
				// Only cache when the URI was built. An unparsable address has no key and is
				// re-parsed, but not fetched, on the next call.
				if (!String.IsNullOrEmpty(websiteKey))
				{
					FaviconCache.Add(websiteKey, defaultImage);
				}
				
				return defaultImage;
			}
		}

		public static IImage GetImage(string fileName, int defaultWidth)
		{
			// Returns null when the file is missing or its extension is not one of the supported
			// ones.
			var img = GetImageFromFile(fileName, defaultWidth);
			if (img != null)
			{
				return img;
			}
			return null;
		}

		/// <summary>
		/// Gets an icon associated with the specified connection.
		/// </summary>
		/// <param name="connectionID">The connection ID.</param>
		public static IImage GetImageByConnectionID(string connectionID)
		{
			var connection = ConnectionManager.FindConnection(connectionID);
			if (connection != null)
			{
				return ImageManager.GetSmallImage(connection);
			}
			return ImageResources.SessionSmall;
		}

		/// <summary>
		/// Gets a large icon associated with the specified connection.
		/// </summary>
		/// <param name="connectionID">The connection ID.</param>
		public static IImage GetLargeImageByConnectionID(string connectionID)
		{
			var connection = ConnectionManager.FindConnection(connectionID);
			if (connection != null)
			{
				return ImageManager.GetLargeImage(connection);
			}
			return ImageResources.SessionLarge;
		}

		/// <summary>
		/// Gets the index in the ImageList associated with the specified connection.
		/// </summary>
		/// <param name="connection">The connection.</param>
		public static int GetImageIndex(Connection connection)
		{
			// -1 is out of range for GetSmallImage(int) and GetLargeImage(int), which then return
			// null.
			if (connection == null)
			{
				return -1;
			}
			if (connection.HasImage)
			{
				// This must agree with LoadConnectionImages: when custom images are disabled, no
				// ImageMD5 keys were registered, so the add-on slot is used instead.
				if (OptionManager.Options.DisableCustomImages)
				{
					return GetImageIndex(ConnectionType.Session_AddOn, null);
				}
				// HasImage takes precedence over the connection type. The key is the image hash
				// registered by LoadConnectionImages or LoadConnectionImagesAddHoc.
				return GetImageIndex(connection.ImageMD5);
			}

			switch (connection.ConnectionType)
			{
				case ConnectionType.Group:
					{
						return GetImageIndex(connection.GroupDetails.GroupType, connection.GroupDetails.ConnectionSubType);
					}
				case ConnectionType.Tool:
					{
						return GetImageIndex(connection.Tools.ConnectionType, connection.Tools.ConnectionSubType);
					}
				case ConnectionType.Tool_Application:
					{
						return GetImageIndex(connection.Tools.ApplicationToolConnectionType, connection.Tools.ConnectionSubType);
					}
				case ConnectionType.DataEntry:
					{
						return GetImageIndex(connection.DataEntry.CommonConnectionType(), connection.DataEntry.CommonConnectionSubType());
					}
				case ConnectionType.CredentialResolver:
					{
						return GetImageIndex(connection.Credentials.CredentialType, connection.ConnectionSubType);
					}
				case ConnectionType.Contact:
				case ConnectionType.CredentialRepository:
				case ConnectionType.Credential:
				case ConnectionType.Session:
					{
						return GetImageIndex(connection.ConnectionType, connection.ConnectionSubType);
					}
				case ConnectionType.Document:
					{
						return GetImageIndex(connection.Document.DocumentType, connection.ConnectionSubType);
					}
				case ConnectionType.Session_AddOn:
					{
						return GetAddOnImageIndex(connection.ConnectionSubType);
					}

			}

			return GetImageIndex(connection.ConnectionType, connection.ConnectionSubType);
		}
		/// <summary>
		/// Gets the index in the ImageList from the specified session tool connection type.
		/// </summary>
		/// <param name="connectionType">Type of the connection.</param>
		/// <param name="connectionSubType">Type of the connection sub.</param>
		public static int GetImageIndex(SessionToolConnectionType connectionType, string connectionSubType)
		{
			string imageKey;
			// This key format must match the one built for SessionTool descriptors in
			// LoadConnectionImages: "SessionTool_<type>" for the base image, plus "_<sub>" when a
			// subtype is given.
			imageKey = string.Concat("SessionTool_", connectionType.ToString());
			if (!string.IsNullOrEmpty(connectionSubType))
			{
				imageKey = string.Concat(imageKey, "_", connectionSubType);
			}
			return GetImageIndex(imageKey);
		}
		/// <summary>
		/// Gets the index in the ImageList from the specified application tool connection type.
		/// </summary>
		/// <param name="connectionType">Type of the connection.</param>
		/// <param name="connectionSubType">Type of the connection sub.</param>
		public static int GetImageIndex(ApplicationToolConnectionType connectionType, string connectionSubType)
		{
			string imageKey;
			imageKey = string.Concat("ApplicationTool_", connectionType.ToString());
			if (!string.IsNullOrEmpty(connectionSubType))
			{
				imageKey = string.Concat(imageKey, "_", connectionSubType);
			}
			return GetImageIndex(imageKey);
		}
		/// <summary>
		/// Gets the index in the ImageList from the specified credential resolver connection type.
		/// </summary>
		/// <param name="connectionType">Type of the connection.</param>
		/// <param name="connectionSubType">Type of the connection sub.</param>
		public static int GetImageIndex(CredentialResolverConnectionType connectionType, string connectionSubType)
		{
			string imageKey = string.Concat("CredentialResolver_", connectionType.ToString());
			if (!string.IsNullOrEmpty(connectionSubType))
			{
				imageKey = string.Concat(imageKey, "_", connectionSubType);
			}
			int index = GetImageIndex(imageKey);
			// Slot 2 is the miss value. When the specific "CredentialResolver_<type>[_<sub>]" key
			// is absent, the generic CredentialResolver key is tried instead.
			if (index != NOT_FOUND_IMAGE_INDEX)
			{
				return index;
			}
			return GetImageIndex(ConnectionType.CredentialResolver.ToString());
		}
		/// <summary>
		/// Gets the index in the ImageList from the specified document connection type.
		/// </summary>
		/// <param name="connectionType">Type of the connection.</param>
		/// <param name="connectionSubType">Type of the connection sub.</param>
		public static int GetImageIndex(DocumentConnectionType connectionType, string connectionSubType)
		{
			string imageKey = string.Concat("Doc_", connectionType.ToString());
			if (!string.IsNullOrEmpty(connectionSubType))
			{
				imageKey = string.Concat(imageKey, "_", connectionSubType);
			}
			int index = GetImageIndex(imageKey);
			// When "Doc_<type>[_<sub>]" is absent, the lookup falls back to the plain Document
			// key.
			if (index != NOT_FOUND_IMAGE_INDEX)
			{
				return index;
			}
			return GetImageIndex(ConnectionType.Document.ToString());
		}
		/// <summary>
		/// Gets the index in the ImageList from the specified group connection type.
		/// </summary>
		/// <param name="connectionType">Type of the connection.</param>
		/// <param name="connectionSubType">Type of the connection sub.</param>
		public static int GetImageIndex(GroupConnectionType connectionType, string connectionSubType)
		{
			string imageKey = string.Concat("Group_", connectionType.ToString());
			if (!string.IsNullOrEmpty(connectionSubType))
			{
				imageKey = string.Concat(imageKey, "_", connectionSubType);
			}
			int index = GetImageIndex(imageKey);
			// When "Group_<type>[_<sub>]" is absent, the lookup falls back to the plain Group key.
			if (index != NOT_FOUND_IMAGE_INDEX)
			{
				return index;
			}
			return GetImageIndex(ConnectionType.Group.ToString());
		}
		/// <summary>
		/// Gets the index in the ImageList from the specified data entry connection type.
		/// </summary>
		/// <param name="connectionType">Type of the connection.</param>
		/// <param name="connectionSubType">Type of the connection sub.</param>
		public static int GetImageIndex(DataEntryConnectionType connectionType, string connectionSubType)
		{
			string imageKey = string.Concat("DataEntry_", connectionType.ToString());
			if (!string.IsNullOrEmpty(connectionSubType))
			{
				imageKey = string.Concat(imageKey, "_", connectionSubType);
			}
			int index = GetImageIndex(imageKey);
			// Unlike the other typed lookups, a missing DataEntry key falls back to the Session
			// key, not the DataEntry one.
			if (index != NOT_FOUND_IMAGE_INDEX)
			{
				return index;
			}
			return GetImageIndex(ConnectionType.Session.ToString());
		}
		/// <summary>
		/// Gets the index in the ImageList from the specified connection information.
		/// </summary>
		/// <param name="connectionType">Type of the connection.</param>
		/// <param name="connectionSubType">Type of the connection sub.</param>
		public static int GetImageIndex(ConnectionType connectionType, string connectionSubType)
		{
			string imageKey;
			// This matches the keys registered from ConnectionTypeService: "<type>" for the base
			// image and "<type>_<sub>" for each sub-image.
			imageKey = connectionType.ToString();
			if (!string.IsNullOrEmpty(connectionSubType))
			{
				imageKey = string.Concat(imageKey, "_", connectionSubType);
			}
			return GetImageIndex(imageKey);
		}

		/// <summary>
		/// Gets the large icon for the specified connection.
		/// </summary>
		/// <param name="connection">The connection.</param>
		public static IImage GetLargeImage(Connection connection)
		{
			if (connection == null)
			{
				return null;
			}
			// Precedence is a named custom image file first, then embedded image bytes, then the
			// default for the type. A name that fails to load (null) falls through to the next
			// source.
			if (!string.IsNullOrEmpty(connection.ImageName))
			{
				IImage img = CustomImageManager.LoadCustomLargeImage(connection.ImageName);
				if (img != null)
				{
					return img;
				}
			}

			// A zero-length byte array counts as no image.
			if (connection.Image == null || connection.Image.Length == 0)
			{
				switch (connection.ConnectionType)
				{
					case ConnectionType.Contact:
						return ImageManager.GetDefaultLargeImage(connection.MetaInformation.ContactType, connection.MetaInformation.ConnectionSubType);
					case ConnectionType.CredentialResolver:
						return ImageManager.GetDefaultLargeImage(connection.Credentials.CredentialType, connection.Credentials.ConnectionSubType);
					case ConnectionType.VPN:
						return ImageManager.GetDefaultLargeImage(connection.VPN.Application, connection.VPN.ApplicationSubType);
					case ConnectionType.Document:
						{
							return ImageManager.GetDefaultLargeImage(connection.Document.DocumentType, connection.Document.ConnectionSubType);
						}
					case ConnectionType.Group:
						return ImageManager.GetDefaultLargeImage(connection.GroupDetails.GroupType, connection.GroupDetails.ConnectionSubType);
					case ConnectionType.DataEntry:
						return ImageManager.GetDefaultLargeImage(connection.DataEntry);
					case ConnectionType.Tool:
						return ImageManager.GetDefaultLargeImage(connection.Tools.ConnectionType, connection.Tools.ConnectionSubType);
					case ConnectionType.Tool_Application:
						// This reaches the ApplicationTool overload, which always throws
						// PlatformNotSupportedException.
						return ImageManager.GetDefaultLargeImage(connection.Tools.ApplicationToolConnectionType, connection.ConnectionSubType);
					default:
						{
							return ImageManager.GetDefaultLargeImage(connection.ConnectionType, connection.ConnectionSubType);
						}
				}
			}

			// Embedded bytes are decoded afresh on every call; nothing here caches the result.
			IBitmapWrapper image = Kernel.BitmapWrapperFactory.Create(new MemoryStream(connection.Image));
			if (image.Width > 48 || image.Height > 48)
			{
				return Kernel.BitmapWrapperFactory.Create(new MemoryStream(connection.Image));
			}
			return image;
		}
		/// <summary>
		/// Gets the large image with the specified index in the largeImageList.
		/// </summary>
		/// <param name="index">The index.</param>
		public static IImage GetLargeImage(int index)
		{
			// Returns null for any out-of-range index, including -1 from GetImageIndex(null).
			if (index >= 0 && LargeImages.Count > index)
			{
				return LargeImages[index];
			}
			return null;
		}
		/// <summary>
		/// Gets the small image with the specified index in the smallImageList.
		/// </summary>
		/// <param name="index">The index.</param>
		public static IImage GetSmallImage(int index)
		{
			if (index >= 0 && SmallImages.Count > index)
			{
				return SmallImages[index];
			}
			return null;
		}

		/// <summary>
		/// Gets the small icon for the specified connection.
		/// </summary>
		/// <param name="connection">The connection.</param>
		public static IImage GetSmallImage(Connection connection)
		{
			if (connection == null)
			{
				return null;
			}
			// Same precedence as GetLargeImage: named custom image, then embedded bytes, then the
			// type default.
			if (!string.IsNullOrEmpty(connection.ImageName))
			{
				IImage img = CustomImageManager.LoadCustomSmallImage(connection.ImageName);
				if (img != null)
				{
					return img;
				}
			}

			if (connection.Image == null || connection.Image.Length == 0)
			{
				switch (connection.ConnectionType)
				{
					case ConnectionType.Contact:
						return ImageManager.GetDefaultSmallImage(connection.MetaInformation.ContactType, connection.MetaInformation.ConnectionSubType);
					case ConnectionType.CredentialResolver:
						return ImageManager.GetDefaultSmallImage(connection.Credentials.CredentialType, connection.Credentials.ConnectionSubType);
					case ConnectionType.VPN:
						return ImageManager.GetDefaultSmallImage(connection.VPN.Application, connection.VPN.ApplicationSubType);
					case ConnectionType.Document:
						{
							return ImageManager.GetDefaultSmallImage(connection.Document.DocumentType, connection.Document.ConnectionSubType);
						}
					case ConnectionType.Group:
						return ImageManager.GetDefaultSmallImage(connection.GroupDetails.GroupType, connection.GroupDetails.ConnectionSubType);
					case ConnectionType.DataEntry:
						return ImageManager.GetDefaultSmallImage(connection.DataEntry);
					case ConnectionType.Tool:
						return ImageManager.GetDefaultSmallImage(connection.Tools.ConnectionType, connection.Tools.ConnectionSubType);
					case ConnectionType.Tool_Application:
						return ImageManager.GetDefaultSmallImage(connection.Tools.ApplicationToolConnectionType, connection.ConnectionSubType);
					default:
						{
							return ImageManager.GetDefaultSmallImage(connection.ConnectionType, connection.ConnectionSubType);
						}
				}
			}

			IBitmapWrapper image = Kernel.BitmapWrapperFactory.Create(new MemoryStream(connection.Image));
			if (image.Width != 16 || image.Height != 16)
			{
				return Kernel.BitmapWrapperFactory.Create(new MemoryStream(connection.Image));
			}
			return image;
		}
		/// <summary>
		/// Gets the small image index.
		/// </summary>
		/// <param name="imageList">The image list.</param>
		/// <param name="id">The id.</param>
		public static int GetSmallImageIndex(ImageCollection imageList, int id)
		{
			if (imageList != null)
			{
				IImage image = imageList[id];
				if (image != null)
				{
					return imageList.IndexOf(image);
				}
			}
			else
			{
				// -1 signals a null list; it is also returned when the list yields no image for
				// the id.
				return -1;
			}
			return -1;
		}
		/// <summary>
		/// Determines whether the specified image is in a default image.
		/// </summary>
		/// <param name="image">The image.</param>
		/// <param name="connectionSubType">Type of the connection sub.</param>
		/// <param name="descriptors">The connections descriptors.</param>
		/// <returns>
		///   <c>true</c> if the specified image is a default image; otherwise, <c>false</c>.
		/// </returns>
		public static bool IsDefaultLargeImage(IImage image, string connectionSubType, IConnectionTypeDescriptor[] descriptors)
		{
			for (var i = 0; i < descriptors.Length; i++)
			{
				// == on IImage compares references, so only the exact descriptor instance matches.
				// An identical-looking copy returns false.
				if (descriptors[i].GetLargeImage(connectionSubType) == image)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Determines whether the specified image is in a default image.
		/// </summary>
		/// <param name="imageName">The image name.</param>
		/// <param name="connectionSubType">Type of the connection sub.</param>
		/// <param name="descriptors">The connectionsdescriptors.</param>
		/// <returns>
		///   <c>true</c> if the specified specified image is in a default image; otherwise, <c>false</c>.
		/// </returns>
		public static bool IsDefaultLargeImageByName(string imageName, string connectionSubType, IConnectionTypeDescriptor[] descriptors)
		{
			if (string.IsNullOrEmpty(imageName))
			{
				return false;
			}
			// The name is normalised to its "_Running" form. For example, "X" becomes "X_Running"
			// and "X_Running" stays as is. The comparison is ordinal and case-sensitive.
			var key = imageName.EndsWith("_Running") ? imageName : string.Concat(imageName, "_Running");
			for (var i = 0; i < descriptors.Length; i++)
			{
				var image = descriptors[i].GetLargeImage(connectionSubType);
				if (image != null)
				{
					if (image.ImageName == key)
					{
						return true;
					}
				}
			}
			return false;
		}
		public static bool IsDefaultSmallImage(IImage image, string connectionSubType)
		{
			// Only ConnectionType descriptors are checked here. Images from the other descriptor
			// services never count as defaults.
			var descriptors = ((IBaseConnectionTypeService<ConnectionType, ConnectionTypeDescriptor>)Kernel.ConnectionTypeService).Descriptors;
			for (var i = 0; i < descriptors.Length; i++)
			{
				var descriptor = descriptors[i];
				// Reference comparison, as in IsDefaultLargeImage.
				if (descriptor.GetSmallImage(connectionSubType) == image)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Loads the connection images.
		/// </summary>
		public static void LoadConnectionImages(Connection[] connections)
		{
			// Clearing first is required so the four fixed entries land in slots 0 to 3 and so
			// positions in the ImageLists, filled at the end, match the values stored in
			// ImageKeys.
			ImageManager.ResetImages();

			// Keep these four Add calls first and in this order; GROUP_IMAGE_INDEX,
			// RUNNING_IMAGE_INDEX, NOT_FOUND_IMAGE_INDEX and GROUP_ROOT_IMAGE_INDEX depend on it.
			IImage groupSmall = ImageManager.GroupSmall;
			IImage groupLarge = ImageManager.GroupLarge;
			string groupKey = ApplicationManager.Descriptor.ApplicationName;
			ImageManager.Add(groupSmall, groupLarge, groupKey);

			Image notconnectedSmall = ImageResources.StatusConnectedSmall;
			Image notconnectedLarge = ImageResources.StatusConnectedLarge;
			string notconnectedKey = string.Concat(ApplicationManager.Descriptor.ApplicationName, "_Running");
			ImageManager.Add(notconnectedSmall, notconnectedLarge, notconnectedKey);

			Image sessionaddonSmall = ImageResources.SessionAddOnSmall;
			Image sessionaddonLarge = ImageResources.SessionAddOnLarge;
			string sessionaddonKey = ConnectionType.Session_AddOn.ToString();
			ImageManager.Add(sessionaddonSmall, sessionaddonLarge, sessionaddonKey);

			Image grouprootSmall = ImageResources.GroupRootSmall;
			Image grouprootLarge = ImageResources.GroupRootLarge;
			string grouprootKey = ConnectionType.GroupRoot.ToString();
			ImageManager.Add(grouprootSmall, grouprootLarge, grouprootKey);

			// Each descriptor registers its base image under the bare key, taken with a null
			// subtype, then one entry per subtype value under "<key>_<sub>".
			foreach (ConnectionTypeDescriptor descriptor in ImageManager.ConnectionTypeService.Descriptors)
			{
				string connectionType = descriptor.ConnectionType.ToString();
				ImageManager.Add(descriptor.GetSmallImage(null), descriptor.GetLargeImage(null), connectionType);
				ImageManager.AddSubImages(connectionType, descriptor, descriptor.ConnectionSubTypeValues);
			}
			foreach (SessionToolConnectionTypeDescriptor descriptor1 in SessionToolTypeManager.Descriptors)
			{
				string imageKey;
				imageKey = string.Concat("SessionTool_", descriptor1.ConnectionType);
				ImageManager.Add(descriptor1.GetSmallImage(null), descriptor1.GetLargeImage(null), imageKey);
				ImageManager.AddSubImages(imageKey, descriptor1, descriptor1.ConnectionSubTypeValues);
			}
			foreach (CredentialResolverConnectionTypeDescriptor descriptor2 in CredentialTypeManager.Descriptors)
			{
				string imageKey1;
				imageKey1 = string.Concat("CredentialResolver_", descriptor2.ConnectionType);
				ImageManager.Add(descriptor2.GetSmallImage(null), descriptor2.GetLargeImage(null), imageKey1);
				ImageManager.AddSubImages(imageKey1, descriptor2, descriptor2.ConnectionSubTypeValues);
			}
			foreach (Business.VPNTypeDescriptors.VPNTypeDescriptor descriptor3 in VPNManager.Descriptors)
			{
				// VPN entries carry the subtype directly in the key and register no sub-images
				// through AddSubImages.
				string imageKey2 = string.Concat("VPN_", descriptor3.Application.ToString());
				if (!string.IsNullOrEmpty(descriptor3.ApplicationSubType))
				{
					imageKey2 = string.Concat(imageKey2, "_", descriptor3.ApplicationSubType);
				}
				ImageManager.Add(descriptor3.SmallImage, descriptor3.LargeImage, imageKey2);
			}
			foreach (DataEntryConnectionTypeDescriptor descriptor4 in DataEntryTypeService.Descriptors)
			{
				string imageKey3;
				imageKey3 = string.Concat("DataEntry_", descriptor4.ConnectionType);
				ImageManager.Add(descriptor4.GetSmallImage(null), descriptor4.GetLargeImage(null), imageKey3);
				ImageManager.AddSubImages(imageKey3, descriptor4, descriptor4.ConnectionSubTypeValues);
			}
			foreach (GroupConnectionTypeDescriptor descriptor5 in GroupTypeService.Descriptors)
			{
				string imageKey4;
				imageKey4 = string.Concat("Group_", descriptor5.ConnectionType);
				ImageManager.Add(descriptor5.GetSmallImage(null), descriptor5.GetLargeImage(null), imageKey4);
				ImageManager.AddSubImages(imageKey4, descriptor5, descriptor5.ConnectionSubTypeValues);
			}
			foreach (var descriptor6 in DocumentTypeManager.Descriptors)
			{
				string imageKey5;
				imageKey5 = string.Concat("Doc_", descriptor6.ConnectionType);
				ImageManager.Add(descriptor6.GetSmallImage(null), descriptor6.GetLargeImage(null), imageKey5);
				ImageManager.AddSubImages(imageKey5, descriptor6, descriptor6.ConnectionSubTypeValues);
			}
			foreach (ContactTypeDescriptor descriptor7 in ContactTypeManager.Descriptors)
			{
				string imageKey6 = string.Concat("Contact_", descriptor7.ConnectionType);
				ImageManager.Add(descriptor7.GetSmallImage(null), descriptor7.GetLargeImage(null), imageKey6);
				ImageManager.AddSubImages(imageKey6, descriptor7, descriptor7.ConnectionSubTypeValues);
			}
			if (connections != null)
			{
				// Only three levels are flattened: top-level connections, their children and
				// grandchildren. Custom images on deeper descendants are not registered here.
				var list = new List<Connection>();
				foreach (Connection connection in connections)
				{
					list.Add(connection);
					foreach (Connection child in connection.Children)
					{
						list.Add(child);
						foreach (Connection grandChild in child.Children)
						{
							list.Add(grandChild);
						}
					}
				}
				// With custom images disabled no per-connection entries exist.
				// GetImageIndex(Connection) matches this by sending image-bearing connections to
				// the add-on slot.
				if (!OptionManager.Options.DisableCustomImages)
				{
					foreach (Connection conn in list)
					{
						if (conn.HasImage)
						{
							using (MemoryStream memoryStream = new MemoryStream(conn.Image))
							{
								IBitmapWrapper image = Kernel.BitmapWrapperFactory.Create(memoryStream);
								// Embedded images are keyed by ImageMD5, so connections with
								// identical bytes share one slot. The same decoded image serves as
								// both small and large entry.
								ImageManager.Add(image, image, conn.ImageMD5);
							}
						}
						else if (!string.IsNullOrEmpty(conn.ImageName))
						{
							IImage smallimg = CustomImageManager.LoadCustomSmallImage(conn.ImageName);
							IImage largeimg = CustomImageManager.LoadCustomLargeImage(conn.ImageName);
							ImageManager.Add(smallimg, largeimg, conn.ImageMD5);
						}
					}
				}
			}
			// The ImageLists are filled only here, in one batch, because Add does not touch them.
			// Index i in SmallImages is then item i in SmallImageList. Later additions must go
			// through AddToImageLists to keep that alignment.
			ImageManager.SmallImageList.Images.AddRange(ImageManager.SmallImages.ToArray());
			ImageManager.LargeImageList.Images.AddRange(ImageManager.LargeImages.ToArray());
		}
		/// <summary>
		/// Adds the specified connection to the image list.
		/// </summary>
		/// <param name="connections">The connections.</param>
		public static void LoadConnectionImagesAddHoc(Connection[] connections)
		{
			if (connections != null)
			{
				List<Connection> list = new List<Connection>();
				foreach (Connection connection in connections)
				{
					// Only the direct children of each given connection are registered. The given
					// connections themselves and deeper levels are not.
					foreach (Connection child in connection.Children)
					{
						list.Add(child);
					}
				}
				foreach (Connection conn in list)
				{
					// This return leaves the whole method, so with custom images disabled nothing
					// at all is added.
					if (OptionManager.Options.DisableCustomImages)
					{
						return;
					}
					if (conn.HasImage)
					{
						IBitmapWrapper image = Kernel.BitmapWrapperFactory.Create(new MemoryStream(conn.Image));
						ImageManager.AddToImageLists(image, image, conn.ImageMD5);
					}
					else if (!string.IsNullOrEmpty(conn.ImageName))
					{
						IImage smallimg = CustomImageManager.LoadCustomSmallImage(conn.ImageName);
						IImage largeimg = CustomImageManager.LoadCustomLargeImage(conn.ImageName);
						ImageManager.AddToImageLists(smallimg, largeimg, conn.ImageMD5);
					}
				}
			}
		}

		/// <summary>
		/// Same rules as Add, but it also appends to both ImageLists. It is used after
		/// LoadConnectionImages has already pushed the lists, so the ImageList positions stay equal
		/// to the stored indices.
		/// </summary>
		private static void AddToImageLists(IImage smallimage, IImage largeImage, string name)
		{
			name = name.ToUpper();
			if (ImageManager.ImageKeys.ContainsKey(name))
			{
				return;
			}
			ImageManager.SmallImages.Add(smallimage);
			ImageManager.LargeImages.Add(largeImage);
			ImageManager.ImageKeys.Add(name, ImageManager.SmallImages.Count - 1);
			SmallImageList.Images.Add(smallimage);
			LargeImageList.Images.Add(largeImage);
		}

		/// <summary>
		/// Keys are upper-cased, so lookups ignore case. A duplicate key is ignored and the first
		/// image registered under it wins. The stored index is taken from SmallImages but is valid
		/// for LargeImages too, since both lists always grow together here.
		/// </summary>
		private static void Add(IImage smallimage, IImage largeImage, string name)
		{
			name = name.ToUpper();
			if (ImageManager.ImageKeys.ContainsKey(name))
			{
				return;
			}
			ImageManager.SmallImages.Add(smallimage);
			ImageManager.LargeImages.Add(largeImage);
			ImageManager.ImageKeys.Add(name, ImageManager.SmallImages.Count - 1);
		}

		private static void AddSubImages(string fallBackKey, IConnectionTypeDescriptor connectionTypeDescriptor, IEnumerable<string> names)
		{
			foreach (string name in names)
			{
				Add(connectionTypeDescriptor.GetSmallImage(name), connectionTypeDescriptor.GetLargeImage(name), string.Concat(fallBackKey, "_", name));
			}
		}

		private static void ResetImages()
		{
			LargeImageList.Images.Clear();
			SmallImageList.Images.Clear();
			ImageManager.SmallImages.Clear();
			ImageManager.LargeImages.Clear();
			ImageManager.ImageKeys.Clear();
		}

		/// <summary>
		/// Gets the image from file.
		/// </summary>
		/// <param name="fileName">Name of the file.</param>
		/// <param name="defaultWidth">Optional - default width</param>

		private static IImage GetImageFromFile(string fileName, int defaultWidth)
		{
			// Variables are expanded before the existence check, so the raw name may contain them.
			fileName = Kernel.VariableService.ExpandVariables(fileName);

			if (File.Exists(fileName))
			{
				string fileType = StringUtils.NullToEmpty(Path.GetExtension(fileName))
					.ToLower();

				// The extension is lower-cased, so ".PNG" matches. Only these five extensions are
				// read; others such as ".jpeg" or ".gif" return null, as does a missing file.
				switch (fileType)
				{
					case ".bmp":
					case ".ico":
					case ".jpg":
					case ".png":
					case ".tif":
						{
							// The stream is disposed when this block exits, so decoding has to
							// finish inside FromStream.
							using (FileStream fileStream = new FileStream(fileName, FileMode.Open, FileAccess.Read))
							{
								return BitmapWrapperUtils.FromStream(fileStream);
							}
						}
				}
			}

			return null;
		}

		/// <summary>
		/// A missing key returns NOT_FOUND_IMAGE_INDEX (2), not -1, so callers always get a usable
		/// slot.
		/// </summary>
		private static int GetImageIndex(string imageKey)
		{
			imageKey = imageKey.ToUpper();
			if (ImageManager.ImageKeys.ContainsKey(imageKey))
			{
				return ImageManager.ImageKeys[imageKey];
			}
			return NOT_FOUND_IMAGE_INDEX;
		}

		/// <summary>
		/// Runs once, when the class is first used, so the services resolved here must already be
		/// registered by then. GroupLarge and GroupSmall get their defaults here, before any
		/// LoadConnectionImages call reads them.
		/// </summary>
		static ImageManager()
		{
			ImageKeys = new Dictionary<string, int>();
			ImageManager.LargeImages = new List<IImage>();
			ImageManager.SmallImages = new List<IImage>();
			ImageManager.ConnectionTypeService = Daldevel.RemoteDesktopManager.ServiceContainer.Resolve<IBaseConnectionTypeService<Daldevel.RemoteDesktopManager.ConnectionType, Daldevel.RemoteDesktopManager.Business.ConnectionTypeDescriptor>>();
			ImageManager.ContactTypeService = Daldevel.RemoteDesktopManager.ServiceContainer.Resolve<IBaseConnectionTypeService<Daldevel.RemoteDesktopManager.ContactConnectionType, Daldevel.RemoteDesktopManager.Business.ContactTypeDescriptor>>();
			ImageManager.DataEntryTypeService = Daldevel.RemoteDesktopManager.ServiceContainer.Resolve<IBaseConnectionTypeService<Daldevel.RemoteDesktopManager.DataEntryConnectionType, DataEntryConnectionTypeDescriptor>>();
			FaviconCache = new Dictionary<string, IImage>();
			ImageManager.GroupTypeService = ServiceContainer.Resolve<IBaseConnectionTypeService<GroupConnectionType, GroupConnectionTypeDescriptor>>();
			ImageManager.GroupLarge = ImageResources.GroupFolderLarge;
			ImageManager.GroupSmall = ImageResources.GroupFolderSmall;
			ImageManager.LargeImageList = new ImageList();
			ImageManager.SmallImageList = new ImageList();
		}

		/// <summary>
		/// Converts SVG text to an Image of the given size and tags it with the given name.
		/// </summary>
		public class SvgConverterService : ISvgConverterService
		{
			private readonly object _lock = new object();

			public SvgConverterService()
			{
			}
			public Image Convert(string svgText, string name, int size)
			{
				// The lock lets only one conversion run at a time on each instance.
				lock (this._lock)
				{
					Image image = null;
					// The result is read from the captured variable after Invoke returns, so it is
					// non-null only if the delegate has run by then.
					ThreadManager.Invoke(() =>
					{
						image = (Image)(ImageHelper.CreateImageFromSVGContent(svgText, size));
						image.ImageName = name;
					}, false);
					return image;
				}
			}
		}
	}
}

/*
 * Gives access to connection images as IImageService by forwarding to the static ImageManager,
 * with no state of its own. GetDefaultLargeImage and GetDefaultSmallImage each have eight
 * overloads, one per type enum. C# picks the overload from the compile-time type of the first
 * argument, so a caller holding a GroupConnectionType reaches the GroupConnectionType version.
 * Other members return images for a connection, for a list index, for a file name, or for a
 * website favicon with a caller-supplied default image. RunningImageIndex is the one member that
 * does not consult ImageManager.
 */
using System;

using Core.Graphics;

using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Services;
using Daldevel.RemoteDesktopManager.Managers;


namespace Daldevel.RemoteDesktopManager.Services
{
    /// <summary>
    /// The ImageService is responsible to give access to the Image to be used in RDM
    /// </summary>
    public class ImageService : IImageService
    {
		#region IService Members

		public string ServiceName
		{
			get
			{
				return nameof(ImageService);
			}
		}

		#endregion

		#region IImageService Members

		/// <summary>
		/// Returns ImageManager's list each time it is read. No copy is cached here.
		/// </summary>
		public ImageList LargeImageList
		{
			get
			{
				return ImageManager.LargeImageList;
			}
		}

		/// <summary>
		/// A fixed index rather than a value taken from ImageManager, so it stays 4 whatever the
		/// image lists contain.
		/// </summary>
		public int RunningImageIndex
		{
			get { return 4; }
		}
		
		public ImageList SmallImageList
		{
			get
			{
				return ImageManager.SmallImageList;
			}
		}

		public IImage GetDefaultLargeImage(ConnectionType connectionType, string connectionSubType)
		{
			return ImageManager.GetDefaultLargeImage(connectionType, connectionSubType);
		}

		public IImage GetDefaultLargeImage(ContactConnectionType connectionType, string connectionSubType)
		{
			return ImageManager.GetDefaultLargeImage(connectionType, connectionSubType);
		}

		public IImage GetDefaultLargeImage(DataEntryConnectionType connectionType, string connectionSubType)
		{
			return ImageManager.GetDefaultLargeImage(connectionType, connectionSubType);
		}

		public IImage GetDefaultLargeImage(DocumentConnectionType connectionType, string connectionSubType)
		{
			return ImageManager.GetDefaultLargeImage(connectionType, connectionSubType);
		}

		public IImage GetDefaultLargeImage(GroupConnectionType connectionType, string connectionSubType)
		{
			return ImageManager.GetDefaultLargeImage(connectionType, connectionSubType);
		}

		public IImage GetDefaultLargeImage(CredentialResolverConnectionType connectionType, string connectionSubType)
		{
			return ImageManager.GetDefaultLargeImage(connectionType, connectionSubType);
		}

		public IImage GetDefaultLargeImage(SessionToolConnectionType connectionType, string connectionSubType)
		{
			return ImageManager.GetDefaultLargeImage(connectionType, connectionSubType);
		}

		public IImage GetDefaultLargeImage(VPNApplication connectionType, string connectionSubType)
		{
			return ImageManager.GetDefaultLargeImage(connectionType, connectionSubType);
		}

		/// <summary>
		/// The small-image overloads mirror the large ones one for one, each forwarding to
		/// ImageManager.GetDefaultSmallImage with the same arguments.
		/// </summary>
		public IImage GetDefaultSmallImage(ConnectionType connectionType, string connectionSubType)
		{
			return ImageManager.GetDefaultSmallImage(connectionType, connectionSubType);
		}

		public IImage GetDefaultSmallImage(ContactConnectionType connectionType, string connectionSubType)
		{
			return ImageManager.GetDefaultSmallImage(connectionType, connectionSubType);
		}

		public IImage GetDefaultSmallImage (DataEntryConnectionType connectionType, string connectionSubType)
		{
			return ImageManager.GetDefaultSmallImage(connectionType, connectionSubType);
		}

		public IImage GetDefaultSmallImage(DocumentConnectionType connectionType, string connectionSubType)
		{
			return ImageManager.GetDefaultSmallImage(connectionType, connectionSubType);
		}

		public IImage GetDefaultSmallImage(GroupConnectionType connectionType, string connectionSubType)
		{
			return ImageManager.GetDefaultSmallImage(connectionType, connectionSubType);
		}

		public IImage GetDefaultSmallImage(CredentialResolverConnectionType connectionType, string connectionSubType)
		{
			return ImageManager.GetDefaultSmallImage(connectionType, connectionSubType);
		}

		public IImage GetDefaultSmallImage(SessionToolConnectionType connectionType, string connectionSubType)
		{
			return ImageManager.GetDefaultSmallImage(connectionType, connectionSubType);
		}

		public IImage GetDefaultSmallImage(VPNApplication connectionType, string connectionSubType)
		{
			return ImageManager.GetDefaultSmallImage(connectionType, connectionSubType);
		}

		/// <summary>
		/// timeout defaults to 2000 here and is passed on unchanged, and defaultImage is handed to
		/// ImageManager as given.
		/// </summary>
		public IImage GetFavicon(string website, IImage defaultImage, int timeout = 2000)
		{
			return ImageManager.GetFavicon(website, defaultImage, timeout);
		}

		public IImage GetImage(string fileName, int defaultWidth)
		{
			return ImageManager.GetImage(fileName, defaultWidth);
		}

		/// <summary>
		/// Takes the connection ID as a string, not a Guid, and passes it through untouched.
		/// </summary>
		public IImage GetImageByConnectionID(string connectionID)
		{
			return ImageManager.GetImageByConnectionID(connectionID);
		}

		public int GetImageIndex(Connection connection, bool selected = false)
		{
			return ImageManager.GetImageIndex(connection);
		}

		public IImage GetLargeImage(Connection connection)
		{
			return ImageManager.GetLargeImage(connection);
		}

		/// <summary>
		/// The index overloads take a position rather than a Connection. An index outside the list
		/// is handled however ImageManager handles it.
		/// </summary>
		public IImage GetLargeImage(int index)
		{
			return ImageManager.GetLargeImage(index);
		}

		public IImage GetSmallImage(Connection connection)
		{
			return ImageManager.GetSmallImage(connection);
		}

		public IImage GetSmallImage(int index)
		{
			return ImageManager.GetSmallImage(index);
		}

		
		#endregion
	}
}

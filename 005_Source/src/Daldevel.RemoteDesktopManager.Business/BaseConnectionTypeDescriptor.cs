using System;
using System.Text;
using Core.Graphics;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Base of the descriptors of entry types (sessions, data entries, credentials, groups, documents, contacts,
    /// session tools, synchronizers): identity, name and images.
    /// </summary>
    public abstract class BaseConnectionTypeDescriptor : IConnectionTypeDescriptor
    {
        public abstract object TypeValue { get; }

        public virtual string SubType
        {
            get { return null; }
        }

        /// <summary>Type value, followed by the sub type when there is one.</summary>
        public virtual string TypeID
        {
            get { return string.IsNullOrEmpty(SubType) ? Convert.ToString(TypeValue) : Convert.ToString(TypeValue) + SubType; }
        }

        public virtual string Name
        {
            get { return Convert.ToString(TypeValue); }
        }

        public virtual string[] ConnectionSubTypeValues
        {
            get { return new string[0]; }
        }

        public virtual IImage LargeImage
        {
            get { return ImageResources.SessionLarge; }
        }

        public virtual IImage SmallImage
        {
            get { return ImageResources.SessionSmall; }
        }

        public IImage DefaultLargeImage
        {
            get { return GetLargeImage(null); }
        }

        public IImage DefaultSmallImage
        {
            get { return GetSmallImage(null); }
        }

        public virtual ImagePaletteType ImagePaletteType
        {
            get { return ImagePaletteType.Primary; }
        }

        public virtual InstallationPathInfo[] InstallationPathInfos
        {
            get { return new InstallationPathInfo[0]; }
        }

        public virtual bool IsSupported
        {
            get { return true; }
        }

        /// <summary>True when the descriptor describes this type value and sub type (no sub type matches an empty one).</summary>
        public virtual bool IsOfType(object typeValue, string subType)
        {
            if (!Equals(TypeValue, typeValue))
                return false;

            if (string.IsNullOrEmpty(SubType))
                return string.IsNullOrEmpty(subType);

            return string.Equals(SubType, subType, StringComparison.OrdinalIgnoreCase);
        }

        public virtual IImage GetLargeImage(string subType)
        {
            return LargeImage;
        }

        public virtual IImage GetSmallImage(string subType)
        {
            return SmallImage;
        }

        /// <summary>Name of the type of the entry.</summary>
        public virtual string TypeName(Connection connection)
        {
            return Name;
        }

        /// <summary>The rows of the HTML export that show the host, the user name and the password of the entry.</summary>
        public virtual string ExportToHtml(Connection connection, HtmlExportParameters parameters)
        {
            var rows = new StringBuilder();
            HtmlExportManager.WriteRow("ccn-ho", UIResources.lblHost, ConnectionTypeManager.GetHost(connection), rows);
            HtmlExportManager.WriteRow("ccn-un", UIResources.lblUserName, ConnectionTypeManager.GetHostUserName(connection, false), rows);
            HtmlExportManager.WriteRowPassword("ccn-pw", UIResources.lblPassword, ConnectionTypeManager.GetHostPassword(connection, false), parameters, rows, true);
            return rows.ToString();
        }

        /// <summary>Connection string held by the entry; null when this kind of entry holds none.</summary>
        public virtual DataConnectionString GetConnectionString(Connection connection)
        {
            return null;
        }

        public virtual void SetConnectionString(Connection connection, DataConnectionString connectionString)
        {
        }

        /// <summary>Private key held by the entry; null when this kind of entry holds none.</summary>
        public virtual DataPrivateKey GetPrivateKey(Connection connection)
        {
            return null;
        }

        public virtual void SetPrivateKey(Connection connection, DataPrivateKey privateKey)
        {
        }
    }
}

/*
 * Keeps a registry of add-ons for the Android app and answers questions about them. Each Register
 * overload first passes the add-on through RegisterSafe, which rejects nulls and duplicate ID/type
 * pairs and records an AddOnDescriptor in the shared addOns list, then hands the add-on to the
 * manager for its kind. Load registers the integrated add-ons. Separately, AddOnInfos lazily reads
 * a manifest of known add-ons, which backs name lookups. The missing-add-on helpers ask
 * ConnectionTypeManager whether a connection's type can be resolved.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Core.Graphics;
using Daldevel.RemoteDesktopManager.Business;
using static Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.Utils;
using RemoteDesktopManager;
using RemoteDesktopManager.AddOn;

namespace Daldevel.RemoteDesktopManager.Managers
{
    public static class AddOnManager
    {
        // =====================================================================
        public class AddOnDescriptor
        {
            Guid addOnID;

            AddOnType addOnType;

            string fileName;

            IImage image;

            string name;

            string version;

            public Guid AddOnID
            {
                get => addOnID;
                private set => addOnID = value;
            }

            public AddOnType AddOnType
            {
                get => addOnType;
                private set => addOnType = value;
            }

            public string FileName
            {
                get => fileName;
                private set => fileName = value;
            }

            public IImage Image
            {
                get => image;
                private set => image = value;
            }

            public string Name
            {
                get => name;
                private set => name = value;
            }

            public string Version
            {
                get => version;
                private set => version = value;
            }

            public AddOnDescriptor(string fileName, string name, string version, IImage image, Guid addOnID, AddOnType addOnType)
            {
                FileName = fileName;
                Name = name;
                Version = version;
                Image = image;
                AddOnID = addOnID;
                AddOnType = addOnType;
            }

            /// <summary>
            /// Shows the display name with only the file part of the path, e.g. "Foo (Bar.dll)"; a
            /// null FileName, as for integrated add-ons, yields "Foo ()".
            /// </summary>
            public override string ToString()
            {
                return Name + " (" + Path.GetFileName(FileName) + ")";
            }
        }

        // =====================================================================
        public class AddonServiceProvider : IAddOnServices
        {
            public string Decrypt(string encryptedValue, string addOnID)
            {
                // The key is the shared service key with the add-on ID appended, so a value
                // encrypted for one add-on ID cannot be decrypted with another ID's key.
                return EncryptionManager.DecryptBasic(encryptedValue, GetAddOnServicesEncryptionKey() + addOnID);
            }

            public string Encrypt(string value, string addOnID)
            {
                return EncryptionManager.EncryptBasic(value, GetAddOnServicesEncryptionKey() + addOnID);
            }

            public void SetClipboardText(string text)
            {
                ClipboardManager.SetText(text);
            }

            public void ShowMessage(string message)
            {
                UIService.ShowMessage(message);
            }
        }
        // =====================================================================

        static AddOnInfo[] addOnInfos = null;

        /// <summary>
        /// Every add-on accepted by RegisterSafe, including session add-ons that are later not
        /// handed to ConnectionTypeManager.
        /// </summary>
        static List<AddOnDescriptor> addOns = new List<AddOnDescriptor>();

        public static AddOnInfo[] AddOnInfos
        {
            get
            {
                // LoadAddOnInfos never returns null, so the manifest is parsed at most once; an
                // empty result is cached as well.
                if (addOnInfos == null)
                {
                    addOnInfos = LoadAddOnInfos();
                }

                return addOnInfos;
            }
        }

        /// <summary>
        /// Resolves a display name in three steps: a connection type whose SubType equals the ID,
        /// then the manifest entry for the ID parsed as a Guid, otherwise the input itself. A valid
        /// Guid with no manifest entry yields null rather than the input.
        /// </summary>
        public static string AddOnName(string addOnID)
        {
            // Null or empty input is returned unchanged without any lookup.
            if (string.IsNullOrEmpty(addOnID))
            {
                return addOnID;
            }

            var connectionTypeDescriptor = (from x in ConnectionTypeManager.Descriptors
                where x.SubType == addOnID
                select x.Name).FirstOrDefault();

            if (!string.IsNullOrEmpty(connectionTypeDescriptor))
            {
                return connectionTypeDescriptor;
            }

            // The Guid constructor throws for text that is not a Guid; the catch turns that into
            // returning the original string.
            try
            {
                return AddOnName(new Guid(addOnID));
            }
            catch
            {
                return addOnID;
            }
        }

        public static string AddOnName(Guid addOnID)
        {
            return (from AddOnInfo x in AddOnInfos where x.AddOnID == addOnID select x.Name).FirstOrDefault();
        }

        public static string Decrypt(string encryptedValue, string addOnID)
        {
            return EncryptionManager.DecryptBasic(encryptedValue, GetAddOnServicesEncryptionKey() + addOnID);
        }

        public static string Encrypt(string value, string addOnID)
        {
            return EncryptionManager.EncryptBasic(value, GetAddOnServicesEncryptionKey() + addOnID);
        }

        /// <summary>
        /// Returns null when no manifest entry has the ID.
        /// </summary>
        public static AddOnInfo GetAddOnInfo(Guid addOnID)
        {
            return AddOnInfos.FirstOrDefault(x => x.AddOnID == addOnID);
        }

        public static AddOnInfo GetAddOnInfo(string languageID)
        {
            return AddOnInfos.FirstOrDefault(x => x.LanguageID == languageID);
        }

        /// <summary>
        /// Returns null for a null connection. If no connection type matches and the subtype parses
        /// as a Guid, that Guid text is the missing add-on; a non-Guid subtype reports nothing
        /// missing. Otherwise the matching descriptor decides.
        /// </summary>
        public static string[] GetMissingAddOnID(Connection connection)
        {
            if (connection == null)
            {
                return null;
            }

            var descriptor = ConnectionTypeManager.Find(connection);

            if (descriptor == null)
            {
                if (StringUtils.IsGuid(connection.ConnectionSubType))
                {
                    return new string[] {connection.ConnectionSubType};
                }

                return ArrayUtils.Empty;
            }

            return descriptor.GetMissingAddOnID(connection);
        }

        /// <summary>
        /// Merges the missing IDs of all connections in order of first appearance, skipping IDs
        /// already collected; e.g. connections reporting ["A"] and ["A","B"] give ["A","B"]. A null
        /// result from a connection counts as empty.
        /// </summary>
        public static string[] GetMissingAddOns(IEnumerable<Connection> connectionList)
        {
            if (connectionList == null)
            {
                return ArrayUtils.Empty;
            }

            List<string> result = new List<string>();

            foreach (var connection in connectionList)
            {
                result.AddRange((GetMissingAddOnID(connection) ?? ArrayUtils.Empty).Where(id => !result.Contains(id)));
            }

            return result.ToArray();
        }

        /// <summary>
        /// Only connections of type Addon can be missing an add-on; any other type returns false
        /// even if it has no descriptor.
        /// </summary>
        public static bool IsMissingAddOn(Connection connection)
        {
            if (connection == null)
            {
                return false;
            }

            if (connection.ConnectionType == ConnectionType.Addon)
            {
                return ConnectionTypeManager.Find(connection) == null;
            }

            return false;
        }

        /// <summary>
        /// Tags are a comma-separated list compared to the current application's tag after trimming
        /// and upper-casing, so " x, Y" matches an application tag of "y". No tags means the add-on
        /// applies to every application.
        /// </summary>
        public static bool IsSupportedApplication(string tags)
        {
            if (string.IsNullOrEmpty(tags))
            {
                return true;
            }

            var tagsData = tags.Split(',');

            if (ArrayUtils.IsNullOrEmpty(tagsData))
            {
                return true;
            }

            return tagsData.Any(x => x.Trim().ToUpper() == ApplicationManager.Descriptor.ApplicationTag.ToUpper());
        }

        /// <summary>
        /// Registers the add-ons built into the app; they have no file name and are passed with
        /// isAddOn false.
        /// </summary>
        public static void Load()
        {
            RegisterIntegrated(new AzureStorageExplorerAddOn());
            RegisterIntegrated(new AnyDeskAddOn());
            RegisterIntegrated(new AmmyyAdminAddOn());
        }

        public static void Register(string addOnFileName, ISessionAddOn sessionAddOn, bool isAddOn)
        {
            // RegisterSafe already records the descriptor here, so the support checks below only
            // decide whether ConnectionTypeManager learns about the add-on.
            var isContinue = RegisterSafe(sessionAddOn, addOnFileName, AddOnType.Session);
            if (!isContinue)
            {
                return;
            }

            // A session add-on that can run neither embedded nor externally offers no way to open
            // a connection, so it is not registered as a connection type.
            if (!sessionAddOn.SupportEmbedded && !sessionAddOn.SupportExternal)
            {
                return;
            }
            ConnectionTypeManager.RegisterAddOn(sessionAddOn, isAddOn);
        }

        public static void Register(string addOnFileName, IVPNAddOn vpnAddOn, bool isAddOn)
        {
            var isContinue = RegisterSafe(vpnAddOn, addOnFileName, AddOnType.Vpn);

            if (!isContinue)
            {
                return;
            }

            VPNManager.RegisterAddOn(vpnAddOn, isAddOn);
        }

        public static void Register(string addOnFileName, ISessionToolAddOn sessionToolAddOn, bool isAddOn)
        {
            var isContinue = RegisterSafe(sessionToolAddOn, addOnFileName, AddOnType.SessionTool);
            if (!isContinue)
            {
                return;
            }

            SessionToolManager.RegisterAddOn(sessionToolAddOn);
        }

        public static void Register(string addOnFileName, IApplicationToolAddOn applicationToolAddOn, bool isAddOn)
        {
            var isContinue = RegisterSafe(applicationToolAddOn, addOnFileName, AddOnType.ApplicationTool);
            if (!isContinue)
            {
                return;
            }

            ApplicationToolManager.RegisterAddOn(applicationToolAddOn, isAddOn);
        }

        public static void Register(string addOnFileName, IDataEntryAddOn dataEntryAddOn, bool isAddOn)
        {
            var isContinue = RegisterSafe(dataEntryAddOn, addOnFileName, AddOnType.DataEntry);
            if (!isContinue)
            {
                return;
            }

            DataEntryConnectionTypeManager.RegisterAddOn(dataEntryAddOn, isAddOn);
        }

        public static void Register(string addOnFileName, ISessionImportAddOn sessionImportAddOn, bool isAddOn)
        {
            var isContinue = RegisterSafe(sessionImportAddOn, addOnFileName, AddOnType.Import);
            if (!isContinue)
            {
                return;
            }

            ImportExportManager.RegisterAddOn(sessionImportAddOn, isAddOn);
        }

        /// <summary>
        /// The RegisterIntegrated overloads pass a null file name and isAddOn false to the matching
        /// Register overload.
        /// </summary>
        public static void RegisterIntegrated(ISessionImportAddOn importAddOn)
        {
            Register(null, importAddOn, false);
        }

        public static void RegisterIntegrated(IVPNAddOn2 vpnAddOn)
        {
            Register(null, vpnAddOn, false);
        }

        public static void RegisterIntegrated(ISessionAddOn sessionAddOn)
        {
            Register(null, sessionAddOn, false);
        }

        public static void RegisterIntegrated(IDataEntryAddOn dataEntryAddOn)
        {
            Register(null, dataEntryAddOn, false);
        }

        /// <summary>
        /// Maps each add-on type to its localized label; any other value gives an empty string.
        /// </summary>
        public static string ToString(AddOnType addOnType)
        {
            switch (addOnType)
            {
                case AddOnType.Session:
                    return BusinessResources.AddOnType_Session;
                case AddOnType.Vpn:
                    return BusinessResources.AddOnType_VPN;
                case AddOnType.Import:
                    return BusinessResources.AddOnType_Import;
                case AddOnType.SessionTool:
                    return BusinessResources.AddOnType_SessionTool;
                case AddOnType.ApplicationTool:
                    return BusinessResources.AddOnType_ApplicationTool;
                case AddOnType.DataSource:
                    return BusinessResources.AddOnType_DataSource;
                case AddOnType.DataEntry:
                    return BusinessResources.AddOnType_DataEntry;
                default:
                    return string.Empty;
            }
        }

        static AddOnInfo[] LoadAddOnInfos()
        {
            // Deserializes the embedded XML manifest as an array of AddOnInfo; a null result
            // becomes an empty array so callers can enumerate it safely.
            var result = (AddOnInfo[])SerializationManager.LoadObjectFromString(ManifestManager.GetText("ManifestManager/AddOnInfos.xml"), typeof(AddOnInfo[]));

            if (result == null)
            {
                return new AddOnInfo[0];
            }

            // Entries whose ApplicationTag does not name this application are dropped.
            return result.Where(x => IsSupportedApplication(x.ApplicationTag)).ToArray();
        }

        /// <summary>
        /// A duplicate is the same ID with the same type; one ID can be registered once per add-on
        /// type.
        /// </summary>
        static bool IsRegistered(Guid iD, AddOnType type)
        {
            return addOns.Any(x =>
            {
                if (x.AddOnID == iD)
                {
                    return x.AddOnType == type;
                }

                return false;
            });
        }

        /// <summary>
        /// Base of the per-add-on key used by Encrypt and Decrypt; changing it makes previously
        /// encrypted values unreadable.
        /// </summary>
        static string GetAddOnServicesEncryptionKey()
        {
            return "uBfAUwg8a6E723WaHo3A";
        }

        /// <summary>
        /// Returns false when the caller should stop: a null add-on, or an ID already registered
        /// for this type, which also shows an error naming the add-on. On success the descriptor is
        /// appended, so a second call with the same add-on returns false.
        /// </summary>
        static bool RegisterSafe(IAddOn addOn, string addOnFileName, AddOnType addOnType)
        {
            if (addOn == null)
            {
                return false;
            }

            if (IsRegistered(addOn.AddOnID, addOnType))
            {
                var result = UIService.ShowErrorMessage(string.Format(MsgResources.DuplicateAddOnID, addOn.Name, addOn.AddOnID), false);

                return false;
            }

            var image = addOn.SmallImage;

            // Add-ons without their own small image get the generic session add-on image so the
            // descriptor always carries one.
            if (image == null)
            {
                image = ImageResources.SessionAddOnSmall;
            }

            addOns.Add(new AddOnDescriptor(addOnFileName, addOn.Name, FileUtils.GetFileVersion(addOnFileName), image, addOn.AddOnID, addOnType));

            return true;
        }

        /// <summary>
        /// These three checks ask SupportHelper for the connection's add-on connection type; a null
        /// type means the connection is not one of these add-ons and gives false.
        /// </summary>
        public static bool IsAmmyyAdminSession(Connection connection)
        {
            var type = SupportHelper.GetAddOnConnectionType(connection);

            if (type != null)
            {
                return type == Daldevel.RemoteDesktopManager.AddonConnectionType.AMMYY;
            }

            return false;
        }

        public static bool IsAnyDeskSession(Connection connection)
        {
            var type = SupportHelper.GetAddOnConnectionType(connection);

            if (type != null)
            {
                return type == Daldevel.RemoteDesktopManager.AddonConnectionType.ANYDESK;
            }

            return false;
        }

        public static bool IsAzureExplorerSession(Connection connection)
        {
            var type = SupportHelper.GetAddOnConnectionType(connection);

            if (type != null)
            {
                return type == Daldevel.RemoteDesktopManager.AddonConnectionType.AZURESTORAGE;
            }

            return false;
        }
    }

}

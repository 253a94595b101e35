/*
 * Decides which actions (edit, open, use, reveal, view) the app offers for each kind of connection
 * entry. A static constructor fills eight lookup tables that map connection kinds and subtypes to
 * flag sets of allowed actions before any member of the class runs. GetDescriptors turns a
 * Connection into the type descriptors that match its type and subtype. The array-level checks
 * then combine per-descriptor answers: IsSupported, SupportEdit and SupportView need every
 * descriptor to pass, while SupportOpen and SupportViewPassword need only one. IsSessionType
 * decides which branch of GetDescriptors a connection takes, and IsItemTypeSupported filters item
 * types for the DRAT application type.
 */
using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Services;
using Daldevel.RemoteDesktopManager.Shared;
using Daldevel.Utils;
using System;
using System.Collections.Generic;
using System.Linq;

namespace RemoteDesktopManager
{
    public static partial class SupportHelper
    {
        #region types

        /// <summary>
        /// Bit flags, so actions combine with bitwise OR and are tested with a mask: EditOpen is 1
        /// | 2 = 3, and 3 &amp; Open (2) is non-zero, so EditOpen grants Open.
        /// </summary>
        [Flags]
        public enum SessionAction
        {
            None = 0,
            Edit = (1 << 0),
            Open = (1 << 1),
            EditOpen = Edit | Open
        }

        /// <summary>
        /// Has only an Edit bit. Tables using this type can grant editing or nothing.
        /// </summary>
        [Flags]
        public enum DefaultAction
        {
            None = 0,
            Edit = (1 << 0)
        }

        /// <summary>
        /// Use is a separate bit from Edit, so a resolver can be usable without being editable.
        /// Inherited gets Use (2), while most resolvers get EditUse (3).
        /// </summary>
        [Flags]
        public enum CredentialAction
        {
            None = 0,
            Edit = (1 << 0),
            Use = (1 << 1),
            EditUse = Edit | Use
        }

        /// <summary>
        /// Three independent bits give eight combinations. For example, EditRevealOpen is 1 | 2 | 4
        /// = 7, and RevealOpen is 2 | 4 = 6.
        /// </summary>
        [Flags]
        public enum DataEntryAction
        {
            None = 0,
            Edit = (1 << 0),
            Reveal = (1 << 1),
            EditReveal = Edit | Reveal,
            Open = (1 << 2),
            EditOpen = Edit | Open,
            RevealOpen = Reveal | Open,
            EditRevealOpen = Edit | Reveal | Open
        }

        [Flags]
        public enum DocumentAction
        {
            None = 0,
            Edit = (1 << 0),
            Open = (1 << 1),
            EditOpen = Edit | Open
        }

        #endregion

        /// <summary>
        /// Each table is assigned once by the static constructor. A connection kind that is not a
        /// key in its table has no entry to read.
        /// </summary>
        private static Dictionary<AddonConnectionType, SessionAction> _addOnConnectionTypeSupport;
        private static Dictionary<ContactConnectionType, DefaultAction> _contactConnectionTypeSupport;
        private static Dictionary<CredentialResolverConnectionType, CredentialAction> _credentialConnectionTypeSupport;
        private static Dictionary<DataEntryConnectionType, DataEntryAction> _dataEntryConnectionTypeSupport;
        /// <summary>
        /// Keyed by top-level ConnectionType values (Group, DataEntry, Contact, Credential). The
        /// group subtypes are held separately in _groupConnectionSupport.
        /// </summary>
        private static Dictionary<ConnectionType, DefaultAction> _groupConnectionTypeSupport;
        private static Dictionary<DocumentConnectionType, DocumentAction> _documentConnectionTypeSupport;
        private static Dictionary<GroupConnectionType, DefaultAction> _groupConnectionSupport;
        private static Dictionary<ConnectionType, SessionAction> _sessionConnectionTypeSupport;
        
        /// <summary>
        /// The runtime runs this once, before the first access to any static member. If an
        /// initializer throws, for example on a duplicate key, every later use of the class fails
        /// with TypeInitializationException. The eight initializers are independent of each other,
        /// so their order does not matter.
        /// </summary>
        static SupportHelper()
        {
            InitializeAddOnConnectionTypeSupport();
            InitializeContactConnectionTypeSupport();
            InitializeCredentialConnectionTypeSupport();
            InitializeDataEntryConnectionTypeSupport();
            InitializeGroupConnectionTypeSupport();
            InitializeDocumentConnectionTypeSupport();
            InitializeGroupConnectionSupport();
            InitializeSessionConnectionTypeSupport();
        }

        //used for addon
        public static AddonConnectionType? GetAddOnConnectionType(Connection connection)
        {
            // Compares case-insensitively by upper-casing both sides. Any double quotes at either
            // end of CLASS_NAME are stripped before comparing. The connection's type is not
            // checked here, so only the subtype string decides the result. A null
            // ConnectionSubType throws NullReferenceException at ToUpper.
            if (connection.ConnectionSubType.ToUpper() == (Model.Connections.RDM.AddOn.Daldevel.RemoteDesktopManager.PluginExample.PluginExampleSettings.Instance.CLASS_NAME).Trim('\"').ToUpper())
            {
                return AddonConnectionType.PluginExample;
            }
            else if (connection.ConnectionSubType.ToUpper() == (Model.Connections.RDM.AddOn.Daldevel.RemoteDesktopManager.AtlassianBamboo.BambooSettings.Instance.CLASS_NAME).Trim('\"').ToUpper())
            {
                return AddonConnectionType.AtlassianBamboo;
            }
            else if (connection.ConnectionSubType.ToUpper() == (Model.Connections.RDM.AddOn.Daldevel.RemoteDesktopManager.ATWorkCloud.CloudSettings.Instance.CLASS_NAME).Trim('\"').ToUpper())
            {
                return AddonConnectionType.ATWorkCloud;
            }
            else
            {
                // Reached for any subtype that matches none of the three add-on class names.
                return null;
            }
        }

        /// <summary>
        /// Does the same subtype matching as the Connection overload, but works from a descriptor.
        /// A null descriptor or a non-AddOn descriptor returns null before SubType is read, so
        /// those cases never reach ToUpper.
        /// </summary>
        private static AddonConnectionType? GetAddOnConnectionType(IConnectionTypeDescriptor descriptor)
        {
            if (descriptor == null) return null;
            if ((ConnectionType)descriptor.TypeValue != ConnectionType.AddOn) return null;

            var subType = descriptor.SubType;
            if (subType.ToUpper() == (Model.Connections.RDM.AddOn.Daldevel.RemoteDesktopManager.PluginExample.PluginExampleSettings.Instance.CLASS_NAME).Trim('\"').ToUpper())
            {
                return AddonConnectionType.PluginExample;
            }
            else if (subType.ToUpper() == (Model.Connections.RDM.AddOn.Daldevel.RemoteDesktopManager.AtlassianBamboo.BambooSettings.Instance.CLASS_NAME).Trim('\"').ToUpper())
            {
                return AddonConnectionType.AtlassianBamboo;
            }
            else if (subType.ToUpper() == (Model.Connections.RDM.AddOn.Daldevel.RemoteDesktopManager.ATWorkCloud.CloudSettings.Instance.CLASS_NAME).Trim('\"').ToUpper())
            {
                return AddonConnectionType.ATWorkCloud;
            }
            else
            {
                return null;
            }
        }

        public static IConnectionTypeDescriptor[] GetDescriptors(Connection connection)
        {
            // Add-on connections are resolved by subtype first. When that yields a match, the
            // result is exactly one descriptor.
            var type = connection.ConnectionType;
            if (type == ConnectionType.AddOn)
            {
                var addOnType = GetAddOnConnectionType(connection);
                // An unrecognised add-on subtype yields an empty array, which every array-level
                // check below treats as unsupported.
                if (addOnType == null) return new IConnectionTypeDescriptor[0];

                // filter by connection type
                var descriptors = ConnectionTypeManager.Descriptors.Where(d => d.ConnectionType == connection.ConnectionType).Cast<IConnectionTypeDescriptor>().ToArray();

                // filter based on sub type name
                foreach (var descriptor in descriptors)
                {
                    // Only the first entry of ConnectionSubTypeValues is compared, so a descriptor
                    // with an empty list throws IndexOutOfRangeException. The first matching
                    // descriptor wins and is returned alone. If none match, the loop ends, and
                    // because IsSessionType(AddOn) returns true, control falls to the next branch,
                    // which returns every AddOn descriptor.
                    if (addOnType == AddonConnectionType.PluginExample && descriptor.ConnectionSubTypeValues[0].ToUpper() == Model.Connections.RDM.AddOn.Daldevel.RemoteDesktopManager.PluginExample.PluginExampleSettings.Instance.CLASS_NAME.Trim('\"').ToUpper()) return descriptor.ToSingleArray();
                    else if (addOnType == AddonConnectionType.AtlassianBamboo && descriptor.ConnectionSubTypeValues[0].ToUpper() == Model.Connections.RDM.AddOn.Daldevel.RemoteDesktopManager.AtlassianBamboo.BambooSettings.Instance.CLASS_NAME.Trim('\"').ToUpper()) return descriptor.ToSingleArray();
                    else if (addOnType == AddonConnectionType.ATWorkCloud && descriptor.ConnectionSubTypeValues[0].ToUpper() == Model.Connections.RDM.AddOn.Daldevel.RemoteDesktopManager.ATWorkCloud.CloudSettings.Instance.CLASS_NAME.Trim('\"').ToUpper()) return descriptor.ToSingleArray();
                }
            }

            // Session kinds are matched on ConnectionType alone, so every descriptor registered
            // for that type is returned. Types excluded by IsSessionType go on to the
            // subtype-specific branches below.
            if (IsSessionType(type))
                return ConnectionTypeManager.Descriptors.Where(d => d.ConnectionType == connection.ConnectionType).Cast<IConnectionTypeDescriptor>().ToArray();

            // A data entry can carry several connection types. A descriptor is kept when any of
            // the entry's ConnectionTypes has the same DataEntryConnectionType, so the result can
            // hold more than one descriptor, or none.
            if (type == ConnectionType.DataEntry)
                return DataEntryConnectionTypeManager.Descriptors.Where(d => connection.DataEntry.ConnectionTypes.Any(info => info.DataEntryConnectionType == d.ConnectionType)).Cast<IConnectionTypeDescriptor>().ToArray();

            // Credential, group, contact and document entries are each matched on the subtype
            // stored in their own sub-object (Credentials, GroupDetails, MetaInformation,
            // Document).
            if (type == ConnectionType.Credential)
                return CredentialTypeManager.Descriptors.Where(d => d.ConnectionType == connection.Credentials.CredentialType).Cast<IConnectionTypeDescriptor>().ToArray();

            if (type == ConnectionType.Group)
                return GroupConnectionTypeManager.Descriptors.Where(d => d.ConnectionType == connection.GroupDetails.GroupType).Cast<IConnectionTypeDescriptor>().ToArray();

            if (type == ConnectionType.Contact)
                return ContactTypeManager.Descriptors.Where(d => d.ConnectionType == connection.MetaInformation.ContactType).Cast<IConnectionTypeDescriptor>().ToArray();

            if (type == ConnectionType.Document)
                return DocumentTypeManager.Descriptors.Where(d => d.ConnectionType == connection.Document.DocumentType).Cast<IConnectionTypeDescriptor>().ToArray();

            // Reached by WakeOnLan and Sync, which IsSessionType excludes and no branch above
            // handles. An empty array makes every array-level check return false.
            return new IConnectionTypeDescriptor[0];
        }

        /// <summary>
        /// Dictionary.Add throws ArgumentException on a duplicate key. Only PluginExample may be
        /// opened; the other two add-ons are edit-only.
        /// </summary>
        private static void InitializeAddOnConnectionTypeSupport()
        {
            _addOnConnectionTypeSupport = new Dictionary<AddonConnectionType, SessionAction>();
            _addOnConnectionTypeSupport.Add(AddonConnectionType.PluginExample, SessionAction.EditOpen);
            _addOnConnectionTypeSupport.Add(AddonConnectionType.AtlassianBamboo, SessionAction.Edit);
            _addOnConnectionTypeSupport.Add(AddonConnectionType.ATWorkCloud, SessionAction.Edit);
        }

        private static void InitializeContactConnectionTypeSupport()
        {
            // Every contact subtype listed gets Edit only. The collection initializer calls Add,
            // so a duplicate key here also throws during type initialization.
            _contactConnectionTypeSupport = new Dictionary<ContactConnectionType, DefaultAction>() {
            { ContactConnectionType.Contact, DefaultAction.Edit },
            { ContactConnectionType.CompanyContact, DefaultAction.Edit },
            { ContactConnectionType.Teams, DefaultAction.Edit },
            { ContactConnectionType.Delinea, DefaultAction.Edit },
            { ContactConnectionType.Delinea19, DefaultAction.Edit },
            { ContactConnectionType.Dropbox, DefaultAction.Edit },
            { ContactConnectionType.GoogleDrive, DefaultAction.Edit },
            };
        }

        private static void InitializeCredentialConnectionTypeSupport()
        {
            // None is mapped explicitly to no actions rather than being left out. Inherited may
            // only be used, and every other listed resolver may be both edited and used.
            _credentialConnectionTypeSupport = new Dictionary<CredentialResolverConnectionType, CredentialAction>() {
            { CredentialResolverConnectionType.None, CredentialAction.None },
            { CredentialResolverConnectionType.Inherited, CredentialAction.Use },
            { CredentialResolverConnectionType.Custom, CredentialAction.EditUse },
            { CredentialResolverConnectionType.CredentialFile, CredentialAction.EditUse },
            { CredentialResolverConnectionType.Delinea, CredentialAction.EditUse },
            { CredentialResolverConnectionType.Delinea19, CredentialAction.EditUse },
            { CredentialResolverConnectionType.Daldevel, CredentialAction.EditUse },
            { CredentialResolverConnectionType.Keeper, CredentialAction.EditUse },
            { CredentialResolverConnectionType.LastPass, CredentialAction.EditUse },
            { CredentialResolverConnectionType.OneLogin, CredentialAction.EditUse },
            { CredentialResolverConnectionType.OnePassword, CredentialAction.EditUse },
            { CredentialResolverConnectionType.StickyPassword, CredentialAction.EditUse },
            { CredentialResolverConnectionType.TeamPass, CredentialAction.EditUse },
            { CredentialResolverConnectionType.Zoho, CredentialAction.EditUse },
            { CredentialResolverConnectionType.PasswordBox, CredentialAction.EditUse },
            { CredentialResolverConnectionType.ManageEngine, CredentialAction.EditUse },
            { CredentialResolverConnectionType.DaldevelServer, CredentialAction.EditUse },
            { CredentialResolverConnectionType.DaldevelHub, CredentialAction.EditUse },
            { CredentialResolverConnectionType.KeePass, CredentialAction.EditUse },
            { CredentialResolverConnectionType.Bitwarden, CredentialAction.EditUse },
            { CredentialResolverConnectionType.Dashlane, CredentialAction.EditUse },
            { CredentialResolverConnectionType.RoboForm, CredentialAction.EditUse },
            { CredentialResolverConnectionType.CyberArk, CredentialAction.EditUse },
            { CredentialResolverConnectionType.PasswordState, CredentialAction.EditUse },
            { CredentialResolverConnectionType.PrivateVaultSearch, CredentialAction.EditUse },
            { CredentialResolverConnectionType.AuthAnvil, CredentialAction.EditUse },
            };
        }

        private static void InitializeDataEntryConnectionTypeSupport()
        {
            // Only Account and CreditCard may reveal their secrets, and only Shell and RdsFile may
            // be opened. Every other listed data entry is edit-only, and no entry here uses the
            // Open bit without Edit.
            _dataEntryConnectionTypeSupport = new Dictionary<DataEntryConnectionType, DataEntryAction>() {
            { DataEntryConnectionType.Account, DataEntryAction.EditReveal },
            { DataEntryConnectionType.Blank, DataEntryAction.Edit },
            { DataEntryConnectionType.CreditCard, DataEntryAction.EditReveal },
            { DataEntryConnectionType.Custom, DataEntryAction.Edit },
            { DataEntryConnectionType.Driver, DataEntryAction.Edit },
            { DataEntryConnectionType.Email, DataEntryAction.Edit },
            { DataEntryConnectionType.Identity, DataEntryAction.Edit },
            { DataEntryConnectionType.Note, DataEntryAction.Edit },
            { DataEntryConnectionType.Passport, DataEntryAction.Edit },
            { DataEntryConnectionType.Shell, DataEntryAction.EditOpen },
            { DataEntryConnectionType.SshKey, DataEntryAction.Edit },
            { DataEntryConnectionType.SocialSecurity, DataEntryAction.Edit },
            { DataEntryConnectionType.RdsFile, DataEntryAction.EditOpen },
            { DataEntryConnectionType.Bank, DataEntryAction.Edit }
            };
        }

        private static void InitializeGroupConnectionTypeSupport()
        {
            // Editing is granted for these four container-like top-level types.
            _groupConnectionTypeSupport = new Dictionary<ConnectionType, DefaultAction>()
            {
                {ConnectionType.Group, DefaultAction.Edit },
                {ConnectionType.DataEntry, DefaultAction.Edit },
                {ConnectionType.Contact, DefaultAction.Edit },
                {ConnectionType.Credential, DefaultAction.Edit },
                };
        }

        private static void InitializeDocumentConnectionTypeSupport()
        {
            // Image, PDF and WebPage documents may be opened but not edited. Every other listed
            // document type may be both edited and opened.
            _documentConnectionTypeSupport = new Dictionary<DocumentConnectionType, DocumentAction>() {
            { DocumentConnectionType.Audio, DocumentAction.EditOpen },
            { DocumentConnectionType.CompanyDocument, DocumentAction.EditOpen },
            { DocumentConnectionType.Excel, DocumentAction.EditOpen },
            { DocumentConnectionType.ExcelX, DocumentAction.EditOpen },
            { DocumentConnectionType.Image, DocumentAction.Open },
            { DocumentConnectionType.Media, DocumentAction.EditOpen },
            { DocumentConnectionType.NetworkFile, DocumentAction.EditOpen },
            { DocumentConnectionType.OneDrive, DocumentAction.EditOpen },
            { DocumentConnectionType.OneDriveTeam, DocumentAction.EditOpen },
            { DocumentConnectionType.PDF, DocumentAction.Open },
            { DocumentConnectionType.PowerPoint, DocumentAction.EditOpen },
            { DocumentConnectionType.PowerPointX, DocumentAction.EditOpen },
            { DocumentConnectionType.Remote, DocumentAction.EditOpen },
            { DocumentConnectionType.RemoteText, DocumentAction.EditOpen },
            { DocumentConnectionType.Word, DocumentAction.EditOpen },
            { DocumentConnectionType.WordX, DocumentAction.EditOpen },
            { DocumentConnectionType.Text, DocumentAction.EditOpen },
            { DocumentConnectionType.Video, DocumentAction.EditOpen },
            { DocumentConnectionType.WebPage, DocumentAction.Open }
            };
        }

        private static void InitializeGroupConnectionSupport()
        {
            // Every listed group subtype, including None, gets Edit.
            _groupConnectionSupport = new Dictionary<GroupConnectionType, DefaultAction>()
        {
            { GroupConnectionType.None, DefaultAction.Edit },
            { GroupConnectionType.Generic, DefaultAction.Edit },
            { GroupConnectionType.Clone, DefaultAction.Edit },
            { GroupConnectionType.TeamPassFolder, DefaultAction.Edit },
            { GroupConnectionType.OneDriveFolder, DefaultAction.Edit },
            { GroupConnectionType.GoogleDriveFolder, DefaultAction.Edit },
            { GroupConnectionType.Company, DefaultAction.Edit },
            { GroupConnectionType.Customer, DefaultAction.Edit },
            { GroupConnectionType.Domain, DefaultAction.Edit },
            { GroupConnectionType.Server, DefaultAction.Edit },
            { GroupConnectionType.Site, DefaultAction.Edit },
            { GroupConnectionType.Workstation, DefaultAction.Edit },
        };
        }

        private static void InitializeSessionConnectionTypeSupport()
        {
            // The remote assistance variants and LogMeIn are edit-only, WakeOnLan and WebBrowser
            // are open-only, and Dameware gets no actions at all. Every other listed session type
            // gets EditOpen (3).
            _sessionConnectionTypeSupport = new Dictionary<ConnectionType, SessionAction>()
            {
                { ConnectionType.RemoteAssistanceTicket, SessionAction.Edit },
                { ConnectionType.RemoteAssistanceLegacy, SessionAction.Edit },
                { ConnectionType.RemoteAssistanceBitvise2018, SessionAction.Edit },
                { ConnectionType.RemoteAssistanceFullWindows, SessionAction.Edit },
                { ConnectionType.RemoteAssistanceTicket2, SessionAction.Edit },
                { ConnectionType.RemoteAssistanceTS2Win, SessionAction.Edit },
                { ConnectionType.RDPConfigured, SessionAction.EditOpen },
                { ConnectionType.TeamViewerFull, SessionAction.EditOpen },
                { ConnectionType.TeamViewer, SessionAction.EditOpen },
                { ConnectionType.TightVNC, SessionAction.EditOpen },
                { ConnectionType.VNC, SessionAction.EditOpen },
                { ConnectionType.SSHShell, SessionAction.EditOpen },
                { ConnectionType.FileTransferProtocol, SessionAction.EditOpen },
                { ConnectionType.Putty, SessionAction.EditOpen },
                { ConnectionType.SSHTunnelAdvanced, SessionAction.EditOpen },
                { ConnectionType.SSHTunnel, SessionAction.EditOpen },
                { ConnectionType.SecureFileTransferProtocol, SessionAction.EditOpen },
                { ConnectionType.VMWareRemote, SessionAction.EditOpen },
                { ConnectionType.WakeOnLan, SessionAction.Open },
                { ConnectionType.Telnet, SessionAction.EditOpen },
                { ConnectionType.Rlogin, SessionAction.EditOpen },
                { ConnectionType.WebBrowser, SessionAction.Open },
                { ConnectionType.AppleRemoteDesktop, SessionAction.EditOpen },
                { ConnectionType.Citrix, SessionAction.EditOpen },
                { ConnectionType.ICA, SessionAction.EditOpen },
                { ConnectionType.XWindow, SessionAction.EditOpen },
                { ConnectionType.HyperV, SessionAction.EditOpen },
                { ConnectionType.PowerShell, SessionAction.EditOpen },
                { ConnectionType.Spice, SessionAction.EditOpen },
                { ConnectionType.WebDav, SessionAction.EditOpen },
                { ConnectionType.AmazonS3, SessionAction.EditOpen },
                { ConnectionType.AnyDesk, SessionAction.EditOpen },
                { ConnectionType.Splashtop, SessionAction.EditOpen },
                { ConnectionType.ScreenConnect, SessionAction.EditOpen },
                { ConnectionType.LogMeIn, SessionAction.Edit },
                { ConnectionType.Ping, SessionAction.EditOpen },
                { ConnectionType.Dameware, SessionAction.None },
            };
        }

        /// <summary>
        /// Restricts item types only when the application type is DRAT; every other application
        /// type accepts all item types. A null applicationDescriptor throws NullReferenceException.
        /// </summary>
        public static bool IsItemTypeSupported(ItemTypeEnum itemType, ApplicationDescriptor applicationDescriptor)
        {
            if (applicationDescriptor.ApplicationType != ApplicationType.DRAT)
            {
                return true;
            }

            // Under DRAT only the ten cases that return true are accepted. The explicit false
            // cases give the same answer as the default, so any item type not listed is also
            // rejected.
            switch (itemType)
            {
                case ItemTypeEnum.Credential:
                case ItemTypeEnum.Host:
                case ItemTypeEnum.Group:
                case ItemTypeEnum.EntryGroup:
                case ItemTypeEnum.EntryAccount:
                case ItemTypeEnum.EntryShell:
                case ItemTypeEnum.EntrySshKey:
                case ItemTypeEnum.EntryCreditCard:
                case ItemTypeEnum.EntryEmail:
                case ItemTypeEnum.EntryCustom:
                    return true;
                case ItemTypeEnum.EntryDriver:
                case ItemTypeEnum.EntryPassport:
                case ItemTypeEnum.EntrySocialSecurity:
                case ItemTypeEnum.EntryIdentity:
                        return false;
                case ItemTypeEnum.Document:
                case ItemTypeEnum.DocumentWord:
                case ItemTypeEnum.DocumentExcel:
                case ItemTypeEnum.DocumentPowerPoint:
                case ItemTypeEnum.DocumentPdf:
                case ItemTypeEnum.DocumentExternalFile:
                case ItemTypeEnum.DocumentCompanyFile:
                case ItemTypeEnum.DocumentImage:
                case ItemTypeEnum.DocumentAudio:
                case ItemTypeEnum.DocumentMedia:
                case ItemTypeEnum.DocumentText:
                case ItemTypeEnum.DocumentOtherFile:
                    return false;
                default:
                    return false;
            }
        }

        /// <summary>
        /// All descriptors must pass the per-descriptor check, and the first failure returns false
        /// at once. For example, [supported, unsupported] returns false at the second element. A
        /// null or empty array returns false rather than vacuously true.
        /// </summary>
        public static bool IsSupported(IConnectionTypeDescriptor[] descriptors)
        {
            if (descriptors == null) return false;
            if (descriptors.Length == 0) return false;

            foreach (var descriptor in descriptors)
            {
                if (IsSupported(descriptor)) continue;

                return false;
            }

            return true;
        }

        /// <summary>
        /// Uses the same all-must-pass rule as IsSupported: editing is offered only when every
        /// descriptor supports it.
        /// </summary>
        public static bool SupportEdit(IConnectionTypeDescriptor[] descriptors)
        {
            if (descriptors == null) return false;
            if (descriptors.Length == 0) return false;

            foreach (var descriptor in descriptors)
            {
                if (SupportEdit(descriptor)) continue;

                return false;
            }

            return true;
        }

        /// <summary>
        /// Resolves the connection's descriptors first. A connection that resolves to an empty
        /// array, such as an unrecognised add-on subtype, therefore cannot be opened.
        /// </summary>
        public static bool SupportOpen(Connection connection)
        {
            return SupportOpen(GetDescriptors(connection));
        }

        /// <summary>
        /// Any-one-passes rule: opening is offered as soon as one descriptor supports it. A null or
        /// empty array returns false.
        /// </summary>
        public static bool SupportOpen(IConnectionTypeDescriptor[] descriptors)
        {
            if (descriptors == null) return false;
            if (descriptors.Length == 0) return false;

            foreach (var descriptor in descriptors)
            {
                if (SupportOpen(descriptor)) return true;
            }

            return false;
        }

        /// <summary>
        /// All-must-pass rule, applied through the single-descriptor SupportView below.
        /// </summary>
        public static bool SupportView(IConnectionTypeDescriptor[] descriptors)
        {
            if (descriptors == null) return false;
            if (descriptors.Length == 0) return false;

            foreach (var descriptor in descriptors)
            {
                if (SupportView(descriptor)) continue;

                return false;
            }

            return true;
        }

        /// <summary>
        /// The is-pattern tests the runtime type of TypeValue, so credential resolver descriptors
        /// are never viewable, even if they are editable. For all other descriptors, viewing
        /// follows the edit rule.
        /// </summary>
        public static bool SupportView(IConnectionTypeDescriptor descriptor)
        {
            if (descriptor.TypeValue is CredentialResolverConnectionType) return false;
            return SupportEdit(descriptor);
        }

        /// <summary>
        /// Any-one-passes rule: a single descriptor that allows password viewing is enough. A null
        /// or empty array returns false.
        /// </summary>
        public static bool SupportViewPassword(IConnectionTypeDescriptor[] descriptors)
        {
            if (descriptors == null) return false;
            if (descriptors.Length == 0) return false;

            foreach (var descriptor in descriptors)
            {
                if (SupportViewPassword(descriptor)) return true;
            }

            return false;
        }

        /// <summary>
        /// Lists the entry kinds that are not sessions. Every other value, including AddOn and any
        /// enum value added later, counts as a session. WakeOnLan is excluded here, so
        /// GetDescriptors returns an empty array for it.
        /// </summary>
        public static bool IsSessionType(ConnectionType type)
        {
            switch (type)
            {
                case ConnectionType.Group:
                case ConnectionType.Document:
                case ConnectionType.WakeOnLan:
                case ConnectionType.Contact:
                case ConnectionType.Credential:
                case ConnectionType.DataEntry:
                case ConnectionType.Sync:
                    return false;
                default:
                    return true;
            }
        }
    }
}

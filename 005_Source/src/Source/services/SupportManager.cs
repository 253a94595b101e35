using System;
using System.Collections.Generic;
using System.Linq;
using Daldevel.RemoteDesktopManager.Business;
using RemoteDesktopManager.AddOn;

namespace Daldevel.RemoteDesktopManager.Services
{
    public class SupportManager
    {
        private static readonly object Locker = new object();
        private static Dictionary<string, SupportFlags> subTypeSupported;
        private static Dictionary<object, SupportFlags> typeValueSupported;
        private static Dictionary<string, bool> supportedItemSubTypes;

        private static Dictionary<string, SupportFlags> SubTypeSupportedList
        {
            get
            {
                if (subTypeSupported == null)
                {
                    LoadSubTypeConnectionSupport();
                }

                return subTypeSupported;
            }
        }

        private static Dictionary<object, SupportFlags> TypeValueSupportedList
        {
            get
            {
                if (typeValueSupported == null)
                {
                    LoadTypeValueConnectionSupport();
                }

                return typeValueSupported;
            }
        }

        private static Dictionary<string, bool> SupportedItemSubTypes
        {
            get
            {
                if (supportedItemSubTypes == null)
                {
                    LoadItemSubTypesSupport();
                }

                return supportedItemSubTypes;
            }
        }

        public static bool IsAddSupport(IConnectionTypeDescriptor descriptor)
        {
            if (descriptor != null)
            {
                var typeValue = ((ITypeDescriptor)descriptor).TypeValue;
                if (descriptor is AddOnConnectionTypeDescriptor && SubTypeSupportedList.ContainsKey(((ITypeDescriptor)descriptor).SubType?.ToLower() ?? string.Empty))
                {
                    var subType = ((ITypeDescriptor)descriptor).SubType.ToLower();
                    if (SubTypeSupportedList.ContainsKey(subType))
                    {
                        return (SubTypeSupportedList[subType] & SupportFlags.Add) == SupportFlags.Add;
                    }
                }
                else if (TypeValueSupportedList.ContainsKey(typeValue))
                {
                    return (TypeValueSupportedList[typeValue] & SupportFlags.Add) == SupportFlags.Add;
                }

                return false;
            }

            return false;
        }

        public static bool IsItemTypeSupported(ItemTypeEnum itemType, ApplicationDescriptor applicationDescriptor)
        {
#if __ANDROID__
            if (applicationDescriptor.ApplicationType == RdmPlatformHelper.RdmPlatformType.Mobile)
            {
                switch (itemType)
                {
                    case ItemTypeEnum.PolymerLightning:
                    case ItemTypeEnum.PolymerConsole2:
                    case ItemTypeEnum.PolymerConsole:
                    case ItemTypeEnum.ThermeSound:
                    case ItemTypeEnum.PolymerSound:
                    case ItemTypeEnum.PolymerSplittable:
                    case ItemTypeEnum.PolymerBasicSplittable:
                    case ItemTypeEnum.PolymerConfig:
                    case ItemTypeEnum.PolymerMonitor:
                        break;
                    default:
                        return false;
                }
            }
#endif

            if (!Kernel.RegistrationService.IsEnterpriseEdition)
            {
                return false;
            }

            return true;
        }

        public static bool IsSubTypeSupported(string subType)
        {
            if (!SupportedItemSubTypes.ContainsKey(subType))
            {
                return false;
            }
            return SupportedItemSubTypes[subType];
        }

        public static bool IsSupported(IConnectionTypeDescriptor descriptor)
        {
            if (descriptor != null)
            {
                var typeValue = ((ITypeDescriptor)descriptor).TypeValue;
                if (descriptor is AddOnConnectionTypeDescriptor && SubTypeSupportedList.ContainsKey(((ITypeDescriptor)descriptor).SubType?.ToLower() ?? string.Empty))
                {
                    var subType = ((ITypeDescriptor) descriptor).SubType.ToLower();
                    if (SubTypeSupportedList.ContainsKey(subType))
                    {
                        return SubTypeSupportedList[subType] != SupportFlags.None;
                    }
                }
                else if (TypeValueSupportedList.ContainsKey(typeValue))
                {
                    return TypeValueSupportedList[typeValue] != SupportFlags.None;
                }

                return false;
            }

            return false;
        }
        
        static SupportManager()
        {
            subTypeSupported = null;
            typeValueSupported = null;
            supportedItemSubTypes = null;
}
        private static void LoadSubTypeConnectionSupport()
        {
            lock (Locker)
            {
                if (subTypeSupported == null)
                {
                    var supported = new Dictionary<string, SupportFlags>();

                    var descriptors = ((IBaseConnectionTypeService<ConnectionType, ConnectionTypeDescriptor>)Kernel.ConnectionTypeService).Descriptors;
                    var addOnId = ((IAddOn)((AddOnConnectionTypeDescriptor)descriptors.FirstOrDefault(d => d is AddOnConnectionTypeDescriptor addOnDescriptor && addOnDescriptor.SessionAddOn is AzureStorageExplorerAddOn))?.SessionAddOn)?.AddOnID.ToString();
                    if (addOnId != null) supported.Add(addOnId, SupportFlags.FmobAdd);

                    descriptors = ((IBaseConnectionTypeService<ConnectionType, ConnectionTypeDescriptor>)Kernel.ConnectionTypeService).Descriptors;
                    addOnId = ((IAddOn)((AddOnConnectionTypeDescriptor)descriptors.FirstOrDefault(d => d is AddOnConnectionTypeDescriptor addOnDescriptor && addOnDescriptor.SessionAddOn is AmmyyAdminAddOn))?.SessionAddOn)?.AddOnID.ToString();
                    if (addOnId != null) supported.Add(addOnId, SupportFlags.FmobAdd);

                    descriptors = ((IBaseConnectionTypeService<ConnectionType, ConnectionTypeDescriptor>)Kernel.ConnectionTypeService).Descriptors;
                    addOnId = ((IAddOn)((AddOnConnectionTypeDescriptor)descriptors.FirstOrDefault(d => d is AddOnConnectionTypeDescriptor addOnDescriptor && addOnDescriptor.SessionAddOn is AnyDeskAddOn))?.SessionAddOn)?.AddOnID.ToString();
                    if (addOnId != null) supported.Add(addOnId, SupportFlags.FmobAdd);

                    subTypeSupported = supported;
                }
                else
                {
                    return;
                }
            }
        }

        private static void LoadItemSubTypesSupport()
        {
            lock (Locker)
            {
                if (supportedItemSubTypes == null)
                {
                    supportedItemSubTypes = new Dictionary<string, bool>();
                }
                else
                {
                    return;
                }

            }
        }

        private static void LoadTypeValueConnectionSupport()
        {
            lock (Locker)
            {
                if (typeValueSupported == null)
                {
                    typeValueSupported = new Dictionary<object, SupportFlags>();

                    typeValueSupported.Add(ConnectionType.Telnet, SupportFlags.None);
                    typeValueSupported.Add(ConnectionType.RDP, SupportFlags.FmobAdd);
                    typeValueSupported.Add(ConnectionType.SSHShell, SupportFlags.FmobAdd);
                    typeValueSupported.Add(ConnectionType.VNC, SupportFlags.FmobAdd);
                    typeValueSupported.Add(ConnectionType.ICA, SupportFlags.None);
                    typeValueSupported.Add(ConnectionType.Internet, SupportFlags.FmobAdd);

                    typeValueSupported.Add(ConnectionType.FTP, SupportFlags.FmobAdd);
                    typeValueSupported.Add(ConnectionType.SFTP, SupportFlags.FmobAdd);
                    typeValueSupported.Add(ConnectionType.SSH, SupportFlags.FmobAdd);
                    typeValueSupported.Add(ConnectionType.HyperV, SupportFlags.FmobAdd);
                    typeValueSupported.Add(ConnectionType.VMRC, SupportFlags.FmobAdd);
                    typeValueSupported.Add(ConnectionType.VMWareHorizon, SupportFlags.FmobAdd);

                    typeValueSupported.Add(ConnectionType.AppliDis, SupportFlags.FmobAdd);
                    typeValueSupported.Add(ConnectionType.AzureBastion, SupportFlags.FmobAdd);
                    typeValueSupported.Add(ConnectionType.CertificateManager, SupportFlags.FmobAdd);
                    typeValueSupported.Add(ConnectionType.Chrome, SupportFlags.FmobAdd);
                    typeValueSupported.Add(ConnectionType.GCP, SupportFlags.FmobAdd);
                    typeValueSupported.Add(ConnectionType.HP_RGS, SupportFlags.FmobAdd);

                    typeValueSupported.Add(ConnectionType.iDRAC, SupportFlags.FmobAdd);
                    typeValueSupported.Add(ConnectionType.AWSInstanceConnect, SupportFlags.FmobAdd);
                    typeValueSupported.Add(ConnectionType.AWSSessionManager, SupportFlags.FmobAdd);
                    typeValueSupported.Add(ConnectionType.AWSWorkspaces, SupportFlags.FmobAdd);
                    typeValueSupported.Add(ConnectionType.AWSSystemsManager, SupportFlags.FmobAdd);
                    typeValueSupported.Add(ConnectionType.AWSSystemsManagerRDP, SupportFlags.FmobAdd);

                    typeValueSupported.Add(ConnectionType.Teamviewer, SupportFlags.FmobAdd);
                    typeValueSupported.Add(ConnectionType.SuperPutty, SupportFlags.FmobAdd);
                    typeValueSupported.Add(ConnectionType.Rufus, SupportFlags.FmobAdd);
                    typeValueSupported.Add(ConnectionType.WebDav, SupportFlags.FmobAdd);
                    typeValueSupported.Add(ConnectionType.SCP, SupportFlags.FmobAdd);
                    typeValueSupported.Add(ConnectionType.Splashtop, SupportFlags.FmobAdd);

                    typeValueSupported.Add(ConnectionType.XenServer, SupportFlags.FmobAdd);
                    typeValueSupported.Add(ConnectionType.Proxmox, SupportFlags.FmobAdd);
                    typeValueSupported.Add(ConnectionType.ILO, SupportFlags.FmobAdd);
                    typeValueSupported.Add(ConnectionType.Citrix, SupportFlags.FmobAdd);
                    typeValueSupported.Add(ConnectionType.Firefox, SupportFlags.FmobAdd);
                    typeValueSupported.Add(ConnectionType.Edge, SupportFlags.FmobAdd);

                    typeValueSupported.Add(ConnectionType.Dameware, SupportFlags.Fmob);
                    typeValueSupported.Add(ContactConnectionType.Person, SupportFlags.FmobAdd);
                    typeValueSupported.Add(ContactConnectionType.Company, SupportFlags.FmobAdd);
                    typeValueSupported.Add(ContactConnectionType.Contact, SupportFlags.FmobAdd);
                    typeValueSupported.Add(ContactConnectionType.Customer, SupportFlags.FmobAdd);
                    typeValueSupported.Add(ContactConnectionType.Employee, SupportFlags.FmobAdd);

                    typeValueSupported.Add(ContactConnectionType.Supplier, SupportFlags.FmobAdd);
                    typeValueSupported.Add(ContactConnectionType.Partner, SupportFlags.FmobAdd);
                    typeValueSupported.Add(CredentialResolverConnectionType.Embedded, SupportFlags.FmobAdd);
                    typeValueSupported.Add(CredentialResolverConnectionType.Inherit, SupportFlags.FmobAdd);
                    typeValueSupported.Add(CredentialResolverConnectionType.ResolverAsk, SupportFlags.FmobAdd);
                    typeValueSupported.Add(CredentialResolverConnectionType.ConnectionCredential, SupportFlags.FmobAdd);

                    typeValueSupported.Add(CredentialResolverConnectionType.ConnectionCredentialEntry, SupportFlags.FmobAdd);
                    typeValueSupported.Add(CredentialResolverConnectionType.Variable, SupportFlags.FmobAdd);
                    typeValueSupported.Add(CredentialResolverConnectionType.CyberArk, SupportFlags.None);
                    typeValueSupported.Add(CredentialResolverConnectionType.Keeper, SupportFlags.FmobAdd);
                    typeValueSupported.Add(CredentialResolverConnectionType.Dashlane, SupportFlags.FmobAdd);
                    typeValueSupported.Add(CredentialResolverConnectionType.RDM, SupportFlags.FmobAdd);

                    typeValueSupported.Add(CredentialResolverConnectionType.TeamPass, SupportFlags.FmobAdd);
                    typeValueSupported.Add(CredentialResolverConnectionType.AddOnResolver, SupportFlags.FmobAdd);
                    typeValueSupported.Add(CredentialResolverConnectionType.LastPass, SupportFlags.FmobAdd);
                    typeValueSupported.Add(CredentialResolverConnectionType.OnePassword, SupportFlags.FmobAdd);
                    typeValueSupported.Add(CredentialResolverConnectionType.StickyPassword, SupportFlags.FmobAdd);
                    typeValueSupported.Add(CredentialResolverConnectionType.AzureKeyVault, SupportFlags.FmobAdd);

                    typeValueSupported.Add(CredentialResolverConnectionType.TeamPassResourceResolver, SupportFlags.FmobAdd);
                    typeValueSupported.Add(CredentialResolverConnectionType.One4AllTeams, SupportFlags.FmobAdd);
                    typeValueSupported.Add(CredentialResolverConnectionType.PasswordBoxResolver, SupportFlags.FmobAdd);
                    typeValueSupported.Add(CredentialResolverConnectionType.IntelAmt, SupportFlags.FmobAdd);
                    typeValueSupported.Add(CredentialResolverConnectionType.AzureDevOpsPAT, SupportFlags.FmobAdd);
                    typeValueSupported.Add(CredentialResolverConnectionType.GitHubPAT, SupportFlags.FmobAdd);

                    typeValueSupported.Add(CredentialResolverConnectionType.XmlResolver, SupportFlags.FmobAdd);
                    typeValueSupported.Add(CredentialResolverConnectionType.BackupRecovery, SupportFlags.FmobAdd);
                    typeValueSupported.Add(CredentialResolverConnectionType.LockpathKeyfactor, SupportFlags.FmobAdd);
                    typeValueSupported.Add(DataEntryConnectionType.Credentials, SupportFlags.FmobAdd);
                    typeValueSupported.Add(DataEntryConnectionType.VarEntry, SupportFlags.FmobAdd);
                    typeValueSupported.Add(DataEntryConnectionType.PasswordBoxAccount, SupportFlags.FmobAdd);

                    typeValueSupported.Add(DataEntryConnectionType.DataEntry, SupportFlags.FmobAdd);
                    typeValueSupported.Add(DataEntryConnectionType.DataView, SupportFlags.FmobAdd);
                    typeValueSupported.Add(DataEntryConnectionType.Password, SupportFlags.FmobAdd);
                    typeValueSupported.Add(DataEntryConnectionType.CreditCard, SupportFlags.FmobAdd);
                    typeValueSupported.Add(DataEntryConnectionType.Server, SupportFlags.FmobAdd);
                    typeValueSupported.Add(DataEntryConnectionType.Script, SupportFlags.FmobAdd);

                    typeValueSupported.Add(DataEntryConnectionType.BankAccount, SupportFlags.FmobAdd);
                    typeValueSupported.Add(DataEntryConnectionType.EmailAccount, SupportFlags.FmobAdd);
                    typeValueSupported.Add(DataEntryConnectionType.SecureNote, SupportFlags.FmobAdd);
                    typeValueSupported.Add(DataEntryConnectionType.WifiKey, SupportFlags.FmobAdd);
                    typeValueSupported.Add(DataEntryConnectionType.SoftwareLicense, SupportFlags.FmobAdd);
                    typeValueSupported.Add(GroupConnectionType.Folder, SupportFlags.FmobAdd);

                    typeValueSupported.Add(GroupConnectionType.AddOnGroup, SupportFlags.FmobAdd);
                    typeValueSupported.Add(GroupConnectionType.PolyglotGroup, SupportFlags.FmobAdd);
                    typeValueSupported.Add(GroupConnectionType.VarGroup, SupportFlags.FmobAdd);
                    typeValueSupported.Add(GroupConnectionType.One4AllTeamsGroup, SupportFlags.FmobAdd);
                    typeValueSupported.Add(GroupConnectionType.PasswordBoxGroup, SupportFlags.FmobAdd);
                    typeValueSupported.Add(GroupConnectionType.Company, SupportFlags.FmobAdd);

                    typeValueSupported.Add(GroupConnectionType.Customer, SupportFlags.FmobAdd);
                    typeValueSupported.Add(GroupConnectionType.Site, SupportFlags.FmobAdd);
                    typeValueSupported.Add(GroupConnectionType.Domain, SupportFlags.FmobAdd);
                    typeValueSupported.Add(GroupConnectionType.Device, SupportFlags.FmobAdd);
                    typeValueSupported.Add(GroupConnectionType.Software, SupportFlags.FmobAdd);
                    typeValueSupported.Add(DocumentConnectionType.PasswordBoxDocument, SupportFlags.FmobAdd);

                    typeValueSupported.Add(DocumentConnectionType.Document, SupportFlags.FmobAdd);
                    typeValueSupported.Add(DocumentConnectionType.Excel, SupportFlags.FmobAdd);
                    typeValueSupported.Add(DocumentConnectionType.Word, SupportFlags.FmobAdd);
                    typeValueSupported.Add(DocumentConnectionType.Text, SupportFlags.FmobAdd);
                    typeValueSupported.Add(DocumentConnectionType.PDF, SupportFlags.FmobAdd);
                    typeValueSupported.Add(DocumentConnectionType.DocumentJson, SupportFlags.FmobAdd);

                    typeValueSupported.Add(DocumentConnectionType.Html, SupportFlags.FmobAdd);
                    typeValueSupported.Add(DocumentConnectionType.WebBrowser, SupportFlags.FmobAdd);
                    typeValueSupported.Add(DocumentConnectionType.SVG, SupportFlags.FmobAdd);
                    typeValueSupported.Add(DocumentConnectionType.TravelExpense, SupportFlags.None);
                    typeValueSupported.Add(DocumentConnectionType.Image, SupportFlags.FmobAdd);
                    typeValueSupported.Add(DocumentConnectionType.Rtf, SupportFlags.FmobAdd);

                    typeValueSupported.Add(DocumentConnectionType.Markdown, SupportFlags.FmobAdd);
                    typeValueSupported.Add(DocumentConnectionType.PowerPoint, SupportFlags.FmobAdd);
                    typeValueSupported.Add(DocumentConnectionType.Csv, SupportFlags.FmobAdd);
                    typeValueSupported.Add(DocumentConnectionType.Zip, SupportFlags.None);
                    typeValueSupported.Add(DocumentConnectionType.Audio, SupportFlags.None);
                    typeValueSupported.Add(DocumentConnectionType.Xml, SupportFlags.FmobAdd);

                    typeValueSupported.Add(AddonConnectionType.AzureStorageExplorer, SupportFlags.FmobAdd);
                    typeValueSupported.Add(AddonConnectionType.GoogleDrive, SupportFlags.Fmob);
                    typeValueSupported.Add(AddonConnectionType.AnyDesk, SupportFlags.FmobAdd);
                    typeValueSupported.Add(ConnectionType.Putty, SupportFlags.None);
                    typeValueSupported.Add(SyncConnectionType.SynologyDrive, SupportFlags.None);
                    typeValueSupported.Add(ConnectionType.Mosh, SupportFlags.None);

                    typeValueSupported.Add(SessionToolConnectionType.KapeshStates, SupportFlags.None);
                    typeValueSupported.Add(SessionToolConnectionType.TeamPassApiKeyPreload, SupportFlags.None);
                    typeValueSupported.Add(SessionToolConnectionType.One4AllTeamsApiKeyPreload, SupportFlags.None);
                    typeValueSupported.Add(SessionToolConnectionType.PasswordBoxPreload, SupportFlags.None);
                    typeValueSupported.Add(SessionToolConnectionType.InventoryReport, SupportFlags.None);
                    typeValueSupported.Add(SessionToolConnectionType.PortScan, SupportFlags.None);

                    typeValueSupported.Add(SessionToolConnectionType.Ping, SupportFlags.None);
                    typeValueSupported.Add(SessionToolConnectionType.TraceRoute, SupportFlags.None);
                    typeValueSupported.Add(SessionToolConnectionType.WakeOnLan, SupportFlags.None);
                    typeValueSupported.Add(SessionToolConnectionType.ServiceManager, SupportFlags.None);
                    typeValueSupported.Add(SessionToolConnectionType.ProcessList, SupportFlags.None);
                    typeValueSupported.Add(SessionToolConnectionType.EventViewer, SupportFlags.None);

                    typeValueSupported.Add(SessionToolConnectionType.RegistryBrowser, SupportFlags.None);
                    typeValueSupported.Add(SessionToolConnectionType.RemoteShutdown, SupportFlags.None);
                    typeValueSupported.Add(SessionToolConnectionType.Reboot, SupportFlags.None);
                    typeValueSupported.Add(SessionToolConnectionType.DnsLookup, SupportFlags.None);
                }
                else
                {
                    return;
                }

            }
        }

        [Flags]
        enum SupportFlags
        {
            None = 0x0,
            Fmob = 0x1,
            Add = 0x2,
            FmobAdd = 0x3
        }
    }
}

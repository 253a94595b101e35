/*
 * Holds part of the application options: it clears the stored tool installation paths, keeps one
 * global settings entry per add-on, passes dynamic property writes to a shared helper, and tells
 * XmlSerializer which members to write. XmlSerializer finds each ShouldSerializeX method by its
 * name. These methods drop their member from the output when it is empty, when it equals an
 * implied default, or in every case. The nested ProxySettings keeps its password only in encrypted
 * form, so the plain text never reaches the XML.
 */
using System;
using System.IO;
using System.ComponentModel;
using System.Xml.Serialization;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Services;
using Daldevel.Utils;
using Services.Android;

namespace Daldevel.RemoteDesktopManager.Business.Options
{
    public partial class Option : IOption, IAppConfigOptions
    {
        /// <summary>
        /// Reset all intallation path to having none
        /// </summary>
        public void ResetInstallationPaths()
        {
            // The two lists are cleared in place and each path property below is set to empty. Any
            // code that holds a reference to either list sees the reset.
            this.CustomInstallationPathList.Clear();
            this.AutoHotKeyInstallationPath = String.Empty;
            this.AutoIt3InstallationPath = String.Empty;
            this.CiscoVPNClientInstallationPath = String.Empty;
            this.CitrixInstallationPath = String.Empty;
            this.DamewareInstallationPath = String.Empty;
            this.ExecutableOverrideList.Clear();
            this.FilezillaInstallationPath = String.Empty;
            this.FirefoxInstallationPath = String.Empty;
            this.PCAnywhereInstallationPath = String.Empty;
            // PCAnywherePath is blanked along with PCAnywhereInstallationPath, so neither keeps an
            // old value after a reset.
            this.PCAnywherePath = string.Empty;
            this.GoogleChromeInstallationPath = String.Empty;
            this.HpRGSInstallationPath = String.Empty;
            this.HyperVInstallationPath = String.Empty;
            this.KeePassInstallationPath = String.Empty;
            this.PasswordVaultManagerInstallationPath = String.Empty;
            this.PowerShellInstallationPath = String.Empty;
            this.PuttyInstallationPath = String.Empty;
            this.RDClientInstallationPath = String.Empty;
            this.RadminInstallationPath = String.Empty;
            this.RemoteAssistanceInstallationPath = String.Empty;
            this.SNMPInstallationPath = String.Empty;
            this.SafariInstallationPath = String.Empty;
            this.SkypeInstallationPath = String.Empty;
            this.SonicVPNClientInstallationPath = String.Empty;
            this.TSXClientInstallationPath = String.Empty;
            this.TeamViewerInstallationPath = String.Empty;
            this.TightVNCInstallationPath = String.Empty;
            this.UltraVNCInstallationPath = String.Empty;
            this.VMRCInstallationPath = String.Empty;
            this.VMwareInfrastructureInstallationPath = String.Empty;
            this.VMwarePlayerInstallationPath = String.Empty;
            this.VMwareWorkstationInstallationPath = String.Empty;
            this.VNCInstallationPath = String.Empty;
            this.VNCPlusInstallationPath = String.Empty;
            this.VirtualBoxInstallationPath = String.Empty;
            this.VirtualPCInstallationPath = String.Empty;
            this.WindowsVirtualPCInstallationPath = String.Empty;
            this.WinSCPInstallationPath = String.Empty;
            this.XLaunchInstallationPath = String.Empty;
            this.XenCenterInstallationPath = String.Empty;
            this.PSExecInstallationPath = String.Empty;
        }

        /// <summary>
        /// Updates or adds an entry keyed by add-on id. If FindGlobalAddOnSettings returns an
        /// entry, its Data is overwritten in place; otherwise a new entry is added to the
        /// addOnGlobalSettings list. It returns true on both paths, so the result never signals a
        /// failure.
        /// </summary>
        public bool SaveGlobalAddOnSettings(Guid addOnId, string data)
        {
            var currentSetting = this.FindGlobalAddOnSettings(addOnId);

            if (currentSetting != null)
            {
                currentSetting.Data = data;
            }
            else
            {
                // An entry is added only when the lookup found none, so there is one entry per
                // add-on id as long as the lookup matches on that id.
                this.addOnGlobalSettings.Add(new OptionGlobalAddOnSettings(addOnId, data));
            }
            
            return true;
        }
 
        public bool SetProperty(string path, string propertyName, object value)
        {
            // Hands this instance, the path and the property name to BusinessHelper and returns
            // its success flag unchanged.
            return BusinessHelper.SetProperty(this, path, propertyName, value);
        }

        /// <summary>
        /// Returning false here leaves the member out of the written XML, so an empty collection
        /// produces no element at all.
        /// </summary>
        public bool ShouldSerializeAddOnGlobalSettings()
        {
            return !ArrayUtils.IsNullOrEmpty(this.AddOnGlobalSettings);
        }

        public bool ShouldSerializeCustomInstallationPathArray()
        {
            return !ArrayUtils.IsNullOrEmpty(this.CustomInstallationPathArray);
        }

        /// <summary>
        /// Returns false in every case, so DataSources is never written by the serializer, whatever
        /// it holds.
        /// </summary>
        public bool ShouldSerializeDataSources()
        {
            return false;
        }

        /// <summary>
        /// Reads Count directly, so DeleteOnStartUp must not be null when the options are
        /// serialized. The same holds for PasswordConfigurationTemplates.
        /// </summary>
        public bool ShouldSerializeDeleteOnStartUp()
        {
            return this.DeleteOnStartUp.Count > 0;
        }

        public bool ShouldSerializeExcludedTypes()
        {
            return !ArrayUtils.IsNullOrEmpty(this.ExcludedTypes);
        }

        public bool ShouldSerializeExecutableOverrideArray()
        {
            return !ArrayUtils.IsNullOrEmpty(this.ExecutableOverrideArray);
        }

        public bool ShouldSerializeFilterArray()
        {
            return !ArrayUtils.IsNullOrEmpty(this.FilterArray);
        }

        public bool ShouldSerializeInventory()
        {
            return !this.Inventory.isEmpty();
        }

        public bool ShouldSerializeLogMessageFiltersArray()
        {
            return !ArrayUtils.IsNullOrEmpty(this.LogMessageFiltersArray);
        }

        public bool ShouldSerializeLucidRefreshTokenArray()
        {
            return !ArrayUtils.IsNullOrEmpty(this.LucidRefreshTokenArray);
        }

        public bool ShouldSerializePasswordConfigurationTemplates()
        {
            return this.PasswordConfigurationTemplates.Count > 0;
        }

        public bool ShouldSerializeQuickConnectArray()
        {
            return !ArrayUtils.IsNullOrEmpty(this.QuickConnectArray);
        }

        public bool ShouldSerializeSavedLogFilterArray()
        {
            return !ArrayUtils.IsNullOrEmpty(this.SavedLogFilterArray);
        }

        public bool ShouldSerializeSelectedNewEntryNode()
        {
            // RDPConfigured is treated as the implied default, so the value is written only when a
            // different node type is selected.
            return this.SelectedNewEntryNode != ItemTypeEnum.RDPConfigured;
        }

        public bool ShouldSerializeTemplateArray()
        {
            return !ArrayUtils.IsNullOrEmpty(this.TemplateArray);
        }

        public bool ShouldSerializeTerminal()
        {
            return !this.Terminal.IsEmpty();
        }

        public bool ShouldSerializeToken()
        {
            // Depends on global registration state rather than on this instance. Token is written
            // only while RegistrationManager.LicenseDatasourceID is not Guid.Empty.
            return RegistrationManager.LicenseDatasourceID != Guid.Empty;
        }

        /// <summary>
        /// The three two-factor members each return false, so none of them is ever saved through
        /// this serializer.
        /// </summary>
        public bool ShouldSerializeTwoFactorDuo()
        {
            return false;
        }

        public bool ShouldSerializeTwoFactorGoogleAuthenticator()
        {
            return false;
        }

        public bool ShouldSerializeTwoFactorYubiKey()
        {
            return false;
        }

        public bool ShouldSerializeVariablesArray()
        {
            return !ArrayUtils.IsNullOrEmpty(this.VariablesArray);
        }

        [Serializable]
        public class CustomInstallationPath
        {
            /// <summary>
            /// A named path entry stored in CustomInstallationPathList, which
            /// ResetInstallationPaths empties.
            /// </summary>
            public string Name { get; set; }
            public string Path { get; set; }
        }

        [Serializable]
        public class ProxySettings
        {
            /// <summary>
            /// Each value set here matches the DefaultValue attribute on its property.
            /// XmlSerializer omits a property whose value equals its DefaultValue, so a new
            /// instance writes none of these elements. UseSpecificCredential is not set here, but a
            /// bool starts as false, which matches its DefaultValue(false).
            /// </summary>
            public ProxySettings()
            {
                this.ProxySettingType = ProxySettingType.UseManualSettings;
                this.Address = string.Empty;
                this.BypassList = string.Empty;
                this.BypassOnLocal = true;
                this.Domain = string.Empty;
                this.Port = 0;
                this.SafePassword = string.Empty;
                this.UserName = string.Empty;
            }

            [DefaultValue("")]
            public string Address { get; set; }

            [DefaultValue("")]
            public string BypassList { get; set; }

            [DefaultValue(true)]
            public bool BypassOnLocal { get; set; }

            [DefaultValue("")]
            public string Domain { get; set; }

            /// <summary>
            /// XmlIgnore keeps the plain text out of the XML; only SafePassword, the encrypted
            /// form, is persisted.
            /// </summary>
            [XmlIgnore]
            public string Password
            {
                get
                {
                    // A null or empty SafePassword returns an empty string without calling the
                    // decryptor.
                    if (string.IsNullOrEmpty(this.SafePassword))
                    {
                        return string.Empty;
                    }

                    // Decrypts with the same fixed key string that the setter uses to encrypt, so
                    // a stored value can only be read back while both use that string.
                    return EncryptionManager.DecryptBasic(this.SafePassword, "962481e78696accc54f9fe6c8cdb819e");
                }
                set
                {
                    // Null or empty input is stored as an empty string rather than being
                    // encrypted, so the getter then returns an empty string as well.
                    if (string.IsNullOrEmpty(value))
                    {
                        this.SafePassword = string.Empty;
                    }
                    else
                    {
                        this.SafePassword = EncryptionManager.EncryptBasic(value, "962481e78696accc54f9fe6c8cdb819e");
                    }
                }
            }

            /// <summary>
            /// Port 0 equals the DefaultValue, so an unset port is not written to the XML.
            /// </summary>
            [DefaultValue(0)]
            public int Port { get; set; }

            [DefaultValue(ProxySettingType.UseManualSettings)]
            public ProxySettingType ProxySettingType { get; set; }

            /// <summary>
            /// This is the only password field that is serialized, and it holds the output of
            /// EncryptBasic.
            /// </summary>
            [DefaultValue("")]
            public string SafePassword { get; set; }

            [DefaultValue("")]
            public string UserName { get; set; }

            [DefaultValue(false)]
            public bool UseSpecificCredential { get; set; }
        }
    }
}

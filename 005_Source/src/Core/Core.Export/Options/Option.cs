/*
 * Holds application settings as auto-properties marked with XmlSerializer-oriented defaults,
 * covering the tray icon, tree view, external tool install paths, VPN and wake-on-LAN. The array
 * properties expose the backing lists to serialization, while the list properties give code direct
 * access. Per-user refresh tokens live in lucidRefreshTokens as "user|token" strings. Depending on
 * ApplicationPasswordEncrypt and EncryptionInfo, each entry is either base64 of its UTF-8 bytes or
 * encrypted with AdvancedEncryptionManager.Masterkey, and the add, get, remove and rekey methods
 * all rely on that shared encoding. DebugLevel and ProfilerLevel are read as bit masks.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text;
using System.Xml.Serialization;
using Daldevel.Cryptography;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.UserInterface;
using Daldevel.Utils;

namespace Daldevel.RemoteDesktopManager.Business.Options
{
	public partial class Option : IOption, IAppConfigOptions
	{
		/// <summary>
		/// DefaultValue tells serializers and property grids which value counts as the default, so
		/// a value equal to it is not written out; the attribute itself does not assign the
		/// property.
		/// </summary>
		[DefaultValue(false)]
		public bool TrayiconIncludeAdhocRDP
		{
			get;
			set;
		}

		[DefaultValue(true)]
		public bool TrayiconIncludeDataSources
		{
			get;
			set;
		}

		[DefaultValue(true)]
		public bool TrayiconIncludeExternalTools
		{
			get;
			set;
		}

		[DefaultValue(true)]
		public bool TrayiconIncludeFilter
		{
			get;
			set;
		}

		[DefaultValue(true)]
		public bool TrayiconIncludeMaximize
		{
			get;
			set;
		}

		[DefaultValue(true)]
		public bool TrayiconIncludeMRU
		{
			get;
			set;
		}

		[DefaultValue(true)]
		public bool TrayiconIncludeOpenedSessions
		{
			get;
			set;
		}

		[DefaultValue(true)]
		public bool TrayiconIncludeQuickConnect
		{
			get;
			set;
		}

		[DefaultValue(true)]
		public bool TrayiconIncludeRestore
		{
			get;
			set;
		}

		[DefaultValue(true)]
		public bool TrayiconIncludeSessions
		{
			get;
			set;
		}

		[DefaultValue(UIElementVisibility.SynchronizeWithMainWindow)]
		public UIElementVisibility TrayiconVisibility
		{
			get;
			set;
		}

		/// <summary>
		/// Returns a fresh array snapshot, so editing the array does not touch treeColumns. The
		/// setter clears and refills the same list instance that TreeListColumns hands out, and a
		/// null value just leaves the list empty.
		/// </summary>
		public TreeListColumnInfo[] TreeColumnsArray
		{
			get
			{
				return this.treeColumns.ToArray();
			}
			set
			{
				this.treeColumns.Clear();
				if (value != null)
				{
					this.treeColumns.AddRange(value);
				}
			}
		}

		/// <summary>
		/// XmlIgnore keeps the live list out of serialization, so the columns are written once,
		/// through TreeColumnsArray.
		/// </summary>
		[XmlIgnore]
		public List<TreeListColumnInfo> TreeListColumns
		{
			get
			{
				return this.treeColumns;
			}
		}

		[DefaultValue(true)]
		public bool TreeViewFullRowSelect
		{
			get;
			set;
		}

		[DefaultValue(false)]
		public bool TreeViewHideExpiredEntries
		{
			get;
			set;
		}

		[DefaultValue(false)]
		public bool TreeViewHideExpiredGroups
		{
			get;
			set;
		}

		[DefaultValue(20)]
		public int TreeViewItemHeight
		{
			get;
			set;
		}

		[DefaultValue(0)]
		public int TreeViewItemIndent
		{
			get;
			set;
		}

		[DefaultValue("")]
		public string TrueKeyDeviceID
		{
			get;
			set;
		}

		[DefaultValue("")]
		public string TrueKeyDeviceToken
		{
			get;
			set;
		}

		[DefaultValue("")]
		public string TSXClientInstallationPath
		{
			get;
			set;
		}

		[DefaultValue("")]
		public string TwoFactorDuo
		{
			get;
			set;
		}

		[DefaultValue("")]
		public string TwoFactorGoogleAuthenticator
		{
			get;
			set;
		}

		[DefaultValue("")]
		public string TwoFactorYubiKey
		{
			get;
			set;
		}

		[DefaultValue("")]
		public string UltraVNCInstallationPath
		{
			get;
			set;
		}

		[DefaultValue("http://vendor.example/products.htm")]
		public string UpdateRepositoryUri
		{
			get;
			set;
		}

		[DefaultValue(false)]
		public bool UseBasicUI
		{
			get;
			set;
		}

		[DefaultValue(true)]
		public bool UseBoldFontInTreeView
		{
			get;
			set;
		}

		[DefaultValue(false)]
		public bool UseClassicDashboardOverview
		{
			get;
			set;
		}

		[DefaultValue(true)]
		public bool UseConnectionLoaderManager
		{
			get;
			set;
		}

		[DefaultValue(false)]
		public bool UseCurrentDirectoryForMruList
		{
			get;
			set;
		}

		[DefaultValue(false)]
		public bool UseCurrentDirectoryForOffline
		{
			get;
			set;
		}

		[DefaultValue(true)]
		public bool UseDefaultRegistration
		{
			get;
			set;
		}

		[DefaultValue(false)]
		public bool UseDefaultSort
		{
			get;
			set;
		}

		[DefaultValue(false)]
		public bool UseLegacyActiveDirectoryComputerLister
		{
			get;
			set;
		}

		[DefaultValue(false)]
		public bool UseLegacyFavorites
		{
			get;
			set;
		}

		[DefaultValue(false)]
		public bool UseLegacyLoginMethod
		{
			get;
			set;
		}

		[DefaultValue(true)]
		public bool UseModernStyle
		{
			get;
			set;
		}

		[DefaultValue(false)]
		public bool UseOldPuttyIntegration
		{
			get;
			set;
		}

		[DefaultValue(false)]
		public bool UseOldWebBrowserEngine
		{
			get;
			set;
		}

		[DefaultValue(false)]
		public bool UseOpenGL
		{
			get;
			set;
		}

		[DefaultValue(false)]
		public bool UsePuttySendKey
		{
			get;
			set;
		}

		[DefaultValue(true)]
		public bool UseRDPGatewayGenericCredential
		{
			get;
			set;
		}

		[DefaultValue(true)]
		public bool UseRDPGenericCredential
		{
			get;
			set;
		}

		[DefaultValue(false)]
		public bool UseSecretServerLegacyInterface
		{
			get;
			set;
		}

		[DefaultValue(true)]
		public bool UseSQLConnection
		{
			get;
			set;
		}

		[DefaultValue(true)]
		public bool UseTempFolder
		{
			get;
			set;
		}

		/// <summary>
		/// Same pattern as TreeColumnsArray: the getter copies out and the setter clears and
		/// refills variables in place, with null leaving it empty.
		/// </summary>
		public OptionVariable[] VariablesArray
		{
			get
			{
				return this.variables.ToArray();
			}
			set
			{
				this.variables.Clear();
				if (value != null)
				{
					this.variables.AddRange(value);
				}
			}
		}

		[DefaultValue("")]
		public string VirtualBoxInstallationPath
		{
			get;
			set;
		}

		[DefaultValue(240)]
		public int VirtualMachineThumbnailHeight
		{
			get;
			set;
		}

		[DefaultValue(320)]
		public int VirtualMachineThumbnailWidth
		{
			get;
			set;
		}

		[DefaultValue("")]
		public string VirtualPCInstallationPath
		{
			get;
			set;
		}

		[DefaultValue("")]
		public string VMRCInstallationPath
		{
			get;
			set;
		}

		[DefaultValue("")]
		public string VMwareInfrastructureInstallationPath
		{
			get;
			set;
		}

		[DefaultValue("")]
		public string VMwarePlayerInstallationPath
		{
			get;
			set;
		}

		[DefaultValue("")]
		public string VMwareWorkstationInstallationPath
		{
			get;
			set;
		}

		[DefaultValue("")]
		public string VNCInstallationPath
		{
			get;
			set;
		}

		[DefaultValue("")]
		public string VNCPlusInstallationPath
		{
			get;
			set;
		}

		[DefaultValue(5)]
		public int VPNExistingSessionWaitTime
		{
			get;
			set;
		}

		[DefaultValue(0)]
		public int VPNOpenedDelay
		{
			get;
			set;
		}

		[DefaultValue(WaitProgressMode.ConnectionState)]
		public WaitProgressMode WaitProgressMode
		{
			get;
			set;
		}

		[DefaultValue(true)]
		public bool WakeOnLanAutoCloseMessage
		{
			get;
			set;
		}

		[DefaultValue(10)]
		public int WakeOnLanAutoCloseMessageSeconds
		{
			get;
			set;
		}

		[DefaultValue("")]
		public string WakeOnLANBroadcastIPAddress
		{
			get;
			set;
		}

		[DefaultValue(7)]
		public int WakeOnLanPort
		{
			get;
			set;
		}

		[DefaultValue(false)]
		public bool WebBrowserScriptErrorsSuppressed
		{
			get;
			set;
		}

		[DefaultValue("")]
		public string WindowsVirtualPCInstallationPath
		{
			get;
			set;
		}

		[DefaultValue("")]
		public string WinSCPInstallationPath
		{
			get;
			set;
		}

		[DefaultValue("")]
		public string XenCenterInstallationPath
		{
			get;
			set;
		}

		[DefaultValue("")]
		public string XLaunchInstallationPath
		{
			get;
			set;
		}

		/// <summary>
		/// Stores or replaces a user's refresh token. Does nothing when user or token is null or
		/// empty. Example: with an entry decoding to "Alice|old", a call with ("alice", "new")
		/// rewrites that entry as "alice|new", because user names are compared case-insensitively.
		/// </summary>
		public void AddLucidRefreshToken(string user, string refreshtoken)
		{
			if (string.IsNullOrEmpty(user) || string.IsNullOrEmpty(refreshtoken))
			{
				return;
			}
			// The loop never breaks, so every entry whose user matches is rewritten; updated only
			// decides whether a new entry must be appended afterwards.
			bool updated = false;
			for (int i = 0; i < this.lucidRefreshTokens.Count; i++)
			{
				try
				{
					string str = null;
					// With encryption on but EncryptionInfo other than "SCB2", entries fall back
					// to plain base64, the same as with encryption off; GetLucidRefreshToken and
					// RemoveLucidRefreshToken choose their decoding the same way.
					if (!this.ApplicationPasswordEncrypt)
					{
						str = Encoding.UTF8.GetString(StringUtils.DecodeBase64(this.lucidRefreshTokens[i]));
					}
					else if (this.EncryptionInfo == "SCB2")
					{
						try
						{
							// An entry that cannot be decrypted is logged and skipped, and it
							// stays in the list unchanged.
							str = Managed.DecryptWithKeyAsString(this.lucidRefreshTokens[i], AdvancedEncryptionManager.Masterkey, 800);
						}
						catch (Exception exception1)
						{
							LogManager.LogDebug(exception1, false);
							continue;
						}
					}
					else
					{
						str = Encoding.UTF8.GetString(StringUtils.DecodeBase64(this.lucidRefreshTokens[i]));
					}
					// Only the text before the first "|" is compared, lowercased with the
					// invariant culture.
					if (str.Split(new string[] { "|" }, StringSplitOptions.None)[0].ToLowerInvariant() != user.ToLowerInvariant())
					{
						continue;
					}
					if (!this.ApplicationPasswordEncrypt)
					{
						this.lucidRefreshTokens[i] = StringUtils.EncodeBase64(Encoding.UTF8.GetBytes(string.Concat(user, "|", refreshtoken)));
					}
					else if (this.EncryptionInfo == "SCB2")
					{
						try
						{
							// If encryption throws, the entry keeps its old value, yet updated is
							// still set below, so no fresh entry gets appended for this user.
							this.lucidRefreshTokens[i] = Managed.EncryptWithKeyAsString(string.Concat(user, "|", refreshtoken), AdvancedEncryptionManager.Masterkey, CipherVersion.V1);
						}
						catch (Exception exception2)
						{
							LogManager.LogDebug(exception2, false);
						}
					}
					else
					{
						this.lucidRefreshTokens[i] = StringUtils.EncodeBase64(Encoding.UTF8.GetBytes(string.Concat(user, "|", refreshtoken)));
					}
					updated = true;
				}
				catch (Exception exception)
				{
					LogManager.LogDebug(exception, false);
				}
			}
			if (updated)
			{
				return;
			}
			// No existing entry matched, so a new one is appended with the same encoding rules; if
			// SCB2 encryption fails here, nothing is stored.
			if (!this.ApplicationPasswordEncrypt)
			{
				this.lucidRefreshTokens.Add(StringUtils.EncodeBase64(Encoding.UTF8.GetBytes(string.Concat(user, "|", refreshtoken))));
			}
			else if (this.EncryptionInfo == "SCB2")
			{
				try
				{
					this.lucidRefreshTokens.Add(Managed.EncryptWithKeyAsString(string.Concat(user, "|", refreshtoken), AdvancedEncryptionManager.Masterkey, CipherVersion.V1));
				}
				catch (Exception exception3)
				{
					LogManager.LogDebug(exception3, false);
				}
			}
			else
			{
				this.lucidRefreshTokens.Add(StringUtils.EncodeBase64(Encoding.UTF8.GetBytes(string.Concat(user, "|", refreshtoken))));
			}
		}

		/// <summary>
		/// Linear search that returns the first settings object whose AddOnId equals addOnId, or
		/// null when none does.
		/// </summary>
		public OptionGlobalAddOnSettings FindGlobalAddOnSettings(Guid addOnId)
		{
			foreach (OptionGlobalAddOnSettings addOnGlobalSetting in this.addOnGlobalSettings)
			{
				if (addOnGlobalSetting.AddOnId != addOnId)
				{
					continue;
				}
				return addOnGlobalSetting;
			}
			return null;
		}

		/// <summary>
		/// Scans the SessionTools array for the first tool whose ID equals id by ordinal string
		/// comparison, and returns null when none matches.
		/// </summary>
		public OptionSessionTool FindSessionTool(string id)
		{
			OptionSessionTool[] sessionTools = this.SessionTools;
			for (int i = 0; i < sessionTools.Length; i++)
			{
				OptionSessionTool optionSessionTool = sessionTools[i];
				if (optionSessionTool.ID != id)
				{
					continue;
				}
				return optionSessionTool;
			}
			return null;
		}

		/// <summary>
		/// Returns null both when no setting exists for the id and when the setting's Data is null,
		/// so callers cannot tell these two cases apart.
		/// </summary>
		public string GetGlobalAddOnSettings(Guid addOnId)
		{
			OptionGlobalAddOnSettings optionGlobalAddOnSetting = this.FindGlobalAddOnSettings(addOnId);
			if (optionGlobalAddOnSetting != null)
			{
				return optionGlobalAddOnSetting.Data;
			}
			return null;
		}

		/// <summary>
		/// Walks the list from the end, so the most recently appended matching entry wins, and a
		/// RemoveAt inside the loop does not shift entries still to be visited. Returns the field
		/// after the user name, or an empty string when user is empty or nothing matches.
		/// </summary>
		public string GetLucidRefreshToken(string user)
		{
			if (string.IsNullOrEmpty(user))
			{
				return string.Empty;
			}
			for (int i = this.lucidRefreshTokens.Count - 1; i >= 0; i--)
			{
				try
				{
					string[] strArrays = null;
					if (!this.ApplicationPasswordEncrypt)
					{
						strArrays = Encoding.UTF8.GetString(StringUtils.DecodeBase64(this.lucidRefreshTokens[i])).Split(new string[] { "|" }, StringSplitOptions.None);
					}
					else if (this.EncryptionInfo == "SCB2")
					{
						try
						{
							strArrays = Managed.DecryptWithKeyAsString(this.lucidRefreshTokens[i], AdvancedEncryptionManager.Masterkey, 800).Split(new string[] { "|" }, StringSplitOptions.None);
						}
						catch (Exception exception1)
						{
							LogManager.LogDebug(exception1, false);
							// A decryption failure only skips the entry; unlike the failures
							// caught below, it is not removed.
							continue;
						}
					}
					else
					{
						strArrays = Encoding.UTF8.GetString(StringUtils.DecodeBase64(this.lucidRefreshTokens[i])).Split(new string[] { "|" }, StringSplitOptions.None);
					}
					if (strArrays[0].ToLowerInvariant() == user.ToLowerInvariant())
					{
						// Only the second field is returned, so a token that itself contains "|"
						// comes back cut at its first "|".
						return strArrays[1];
					}
				}
				catch (Exception exception)
				{
					// Any other failure, such as bad base64 or an entry with no "|" (which makes
					// strArrays[1] out of range), deletes that entry, so reading can shrink the
					// stored list.
					LogManager.LogDebug(exception, false);
					this.lucidRefreshTokens.RemoveAt(i);
				}
			}
			return string.Empty;
		}

		public object GetProperty(string containerName, string propertyName)
		{
			return BusinessHelper.GetProperty(this, containerName, propertyName);
		}

		/// <summary>
		/// DebugLevel is read as a bit mask: the result is true only when every bit of level is
		/// set. Example: DebugLevel 5 with a level of value 4 gives 5 &amp; 4 = 4, so true; a level
		/// of value 2 gives 0, so false. A level of value 0 yields true whenever DebugLevel is
		/// non-zero.
		/// </summary>
		public bool IsDebugLevel(DebugLevel level)
		{
			if (this.DebugLevel == 0)
			{
				return false;
			}
			bool flag = false;
			try
			{
				flag = (this.DebugLevel & (int)level) == (int)level;
			}
			catch
			{
			}
			return flag;
		}

		/// <summary>
		/// Returns true when excludedTypes.IndexOf finds id.
		/// </summary>
		public bool IsExludedType(string id)
		{
			return this.excludedTypes.IndexOf(id) > -1;
		}

		/// <summary>
		/// Same mask test as IsDebugLevel, applied to ProfilerLevel.
		/// </summary>
		public bool IsProfilerLevel(ProfilerLevel level)
		{
			if (this.ProfilerLevel == 0)
			{
				return false;
			}
			bool flag = false;
			try
			{
				flag = (this.ProfilerLevel & (int)level) == (int)level;
			}
			catch
			{
			}
			return flag;
		}

		/// <summary>
		/// A null oldMasterKey means the stored value is plain base64, and a null newMasterKey
		/// writes plain base64; otherwise the key is used with CipherVersion.Latest. A decoded
		/// value that is empty or whitespace, or any exception, leaves the stored value unchanged.
		/// </summary>
		public void RekeyDaldevelAccountApplicationPassword(byte[] oldMasterKey, byte[] newMasterKey)
		{
			try
			{
				string str = null;
				str = (oldMasterKey != null ? Managed.DecryptWithKeyAsString(this.SafeDaldevelAccountApplicationPassword, oldMasterKey, 800) : Encoding.UTF8.GetString(StringUtils.DecodeBase64(this.SafeDaldevelAccountApplicationPassword)));
				if (!string.IsNullOrWhiteSpace(str))
				{
					this.SafeDaldevelAccountApplicationPassword = (newMasterKey != null ? Managed.EncryptWithKeyAsString(str, newMasterKey, CipherVersion.Latest) : StringUtils.EncodeBase64(Encoding.UTF8.GetBytes(str)));
				}
			}
			catch (Exception exception)
			{
				LogManager.LogDebug(exception, false);
			}
		}

		/// <summary>
		/// Re-encodes every entry from oldMasterKey to newMasterKey, ignoring
		/// ApplicationPasswordEncrypt and EncryptionInfo; a null key on either side means plain
		/// base64. The caller must pass the key the entries are currently under. Entries that throw
		/// DaldevelCryptoException on decryption stay untouched.
		/// </summary>
		public void RekeyLucidRefreshTokens(byte[] oldMasterKey, byte[] newMasterKey)
		{
			for (int i = this.lucidRefreshTokens.Count - 1; i >= 0; i--)
			{
				try
				{
					string empty = null;
					string str = this.lucidRefreshTokens[i];
					if (oldMasterKey != null)
					{
						try
						{
							empty = Managed.DecryptWithKeyAsString(str, oldMasterKey, 800);
						}
						catch (DaldevelCryptoException daldevelCryptoException)
						{
							LogManager.LogDebug(daldevelCryptoException, false);
							continue;
						}
					}
					else
					{
						empty = Encoding.UTF8.GetString(StringUtils.DecodeBase64(this.lucidRefreshTokens[i]));
					}
					// Entries that decode to an empty string are left as they are.
					if (string.IsNullOrEmpty(empty))
					{
						continue;
					}
					if (newMasterKey != null)
					{
						try
						{
							// New entries are written with CipherVersion.V1, matching
							// AddLucidRefreshToken; if encryption fails, the entry keeps its old
							// encoding.
							this.lucidRefreshTokens[i] = Managed.EncryptWithKeyAsString(empty, newMasterKey, CipherVersion.V1);
						}
						catch (Exception exception)
						{
							LogManager.LogDebug(exception, false);
						}
					}
					else
					{
						this.lucidRefreshTokens[i] = StringUtils.EncodeBase64(Encoding.UTF8.GetBytes(empty));
					}
				}
				catch (Exception exception1)
				{
					LogManager.LogDebug(exception1, false);
				}
			}
		}

		/// <summary>
		/// Removes only the first entry whose user matches case-insensitively, then stops, so
		/// duplicates that AddLucidRefreshToken may have rewritten together remain. Entries that
		/// cannot be decrypted are skipped and kept.
		/// </summary>
		public void RemoveLucidRefreshToken(string user)
		{
			if (string.IsNullOrEmpty(user))
			{
				return;
			}
			for (int i = 0; i < this.lucidRefreshTokens.Count; i++)
			{
				try
				{
					string str = null;
					if (!this.ApplicationPasswordEncrypt)
					{
						str = Encoding.UTF8.GetString(StringUtils.DecodeBase64(this.lucidRefreshTokens[i]));
					}
					else if (this.EncryptionInfo == "SCB2")
					{
						try
						{
							str = Managed.DecryptWithKeyAsString(this.lucidRefreshTokens[i], AdvancedEncryptionManager.Masterkey, 800);
						}
						catch (Exception exception)
						{
							LogManager.LogDebug(exception, false);
							continue;
						}
					}
					else
					{
						str = Encoding.UTF8.GetString(StringUtils.DecodeBase64(this.lucidRefreshTokens[i]));
					}
					if (str.Split(new string[] { "|" }, StringSplitOptions.None)[0].ToLowerInvariant() != user.ToLowerInvariant())
					{
						continue;
					}
					this.lucidRefreshTokens.RemoveAt(i);
					break;
				}
				catch (Exception exception1)
				{
					LogManager.LogDebug(exception1, false);
				}
			}
		}
	}
}

/*
 * Holds application settings that are saved as XML, and turns encrypted or list-backed settings
 * into forms the serializer can store and back again. Data sources are each written as a type
 * name, a bar and the serialized object, then encrypted with the application password. Each
 * two-factor secret is encrypted with the application password and, when
 * ApplicationPasswordEncrypt is set and EncryptionInfo is non-null, encrypted again with the
 * master key. Setters that cannot decrypt yet put the raw input in the matching Plain property,
 * which is never saved. Array properties copy to and from backing lists, and each setter clears
 * its list first.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Security;
using System.Text;
using System.Xml.Serialization;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.RemoteDesktopManager.Business.PasswordManagers;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Services;
using Daldevel.Utils;
using Daldevel.Cryptography;
namespace Daldevel.RemoteDesktopManager.Business.Options
{
	public partial class Option : IOption, IAppConfigOptions
	{
		/// <summary>
		/// XmlSerializer leaves out a property whose value equals its DefaultValue; the attribute
		/// does not set the starting value.
		/// </summary>
		[DefaultValue(false)]
		public bool DisableExecuteTypingMacroBalloon { get; set; }

		[DefaultValue(false)]
		public bool DisableHttpLinker { get; set; }

		[DefaultValue(false)]
		public bool DisableHttpLinkerPrivateVault { get; set; }

		[DefaultValue(false)]
		public bool DisableInternetCheck { get; set; }

		[DefaultValue(false)]
		public bool DisableLockRibbonQuickToolBar { get; set; }

		[DefaultValue(false)]
		public bool DisableLogoffConfirmationMessage { get; set; }

		[DefaultValue(false)]
		public bool DisableMultiThreadLoading { get; set; }

		[DefaultValue(false)]
		public bool DisableOfflineMultiThread { get; set; }

		[DefaultValue(false)]
		public bool DisableOpenOnEnterKey { get; set; }

		[DefaultValue(false)]
		public bool DisablePwnedCheck { get; set; }

		[DefaultValue(false)]
		public bool DisableRDPLocalDevices { get; set; }

		[DefaultValue(false)]
		public bool DisableRDPWinposstr { get; set; }

		/// <summary>
		/// Unlike the other Disable flags here, its declared default is true.
		/// </summary>
		[DefaultValue(true)]
		public bool DisableResilientDatabaseConnectionHandling { get; set; }

		[DefaultValue(false)]
		public bool DisableRibbon { get; set; }

		[DefaultValue(false)]
		public bool DisableRibbonQuickToolBar { get; set; }

		[DefaultValue(false)]
		public bool DisableScrollbarTheme { get; set; }

		[DefaultValue(false)]
		public bool DisableSendingAnalytics { get; set; }

		[DefaultValue(false)]
		public bool DisableSmartAutoExpandFilter { get; set; }

		[DefaultValue(false)]
		public bool DisableSmartTrayIconPosition { get; set; }

		[DefaultValue(false)]
		public bool DisableStackTrace { get; set; }

		[DefaultValue(false)]
		public bool DontShowFreeUpgradePeriodOver { get; set; }

		[DefaultValue(" - Copy")]
		public string DuplicateEntrySuffix { get; set; }

		[DefaultValue(false)]
		public bool EditionSelected { get; set; }

		[DefaultValue(1200)]
		public int EmbeddedDelay { get; set; }

		[DefaultValue(310)]
		public int EmbeddedSplitterDistance { get; set; }

		[DefaultValue(false)]
		public bool EnableOfflineReadWriteLocks { get; set; }

		[DefaultValue(false)]
		public bool EnableSelectionInDescription { get; set; }

		/// <summary>
		/// Each entry is built as TypeName|serialized data, so a data source of type X becomes "X|"
		/// plus its serialized text before encryption.
		/// </summary>
		public string[] EncryptedDataSources
		{
			get
			{
				var arrayList = new List<string>();

				foreach (var t in this.DataSources)
				{
					// The type-name prefix lets the setter look up the concrete type before it
					// deserializes.
					string s = t.GetType().Name + "|" + SerializationManager.SaveObjectToString(t);
					s = EncryptionManager.EncryptBasic(s, StringUtils.ToString(this.ApplicationPassword));
					arrayList.Add(s);
				}
				return arrayList.ToArray();
			}
			set
			{
				// A null array leaves the current list as it is.
				if (value == null)
				{
					return;
				}

				// The list is cleared before decoding, so any entry that fails below is simply
				// absent from the result.
				this.dataSourceList.Clear();
				for (int i = 0; i < value.Length; i++)
				{
					string s = value[i];
					try
					{
						s = EncryptionManager.DecryptBasic(s, StringUtils.ToString(this.ApplicationPassword));
						// The split is at the first bar, so the serialized part may contain bars.
						// Input with no bar gives -1, which makes Substring throw, and the catch
						// below handles it.
						int pos = s.IndexOf("|", StringComparison.Ordinal);
						string strType = s.Substring(0, pos);
						string strU = s.Substring(pos + 1);

						BaseConnectionDataSource ds = null;
						var t = DataSourceTypeManager.FindType(strType.Trim());

						// An unknown type is only logged. Deserialization is still tried, and only
						// results that are a BaseConnectionDataSource are kept.
						if (t == null)
						{
							LogManager.LogDebug("DataSourcesNotFound" + strType.Trim(), Daldevel.RemoteDesktopManager.DebugLevel.Warning);
						}

						ds = SerializationManager.LoadObjectFromString(strU, t) as BaseConnectionDataSource;
						if (ds != null)
						{
							this.dataSourceList.Add(ds);
						}
					}
					catch (Exception ex)
					{
						// Read before the application password is given: kept until the application is unlocked.
						LogManager.LogDebug(ex);
						// The whole input array is stored rather than the failing entry, so every
						// entry can be decoded again later. Each failure stores the same array.
						this.EncryptedDataSourcesPlain = value;
					}
				}
				// Data sources are ordered by Name using culture-aware string comparison.
				this.dataSourceList.Sort((dss1, dss2) => dss1.Name.CompareTo(dss2.Name));
			}
		}

		/// <summary>
		/// XmlIgnore keeps the held values out of the saved file.
		/// </summary>
		[XmlIgnore]
		public string[] EncryptedDataSourcesPlain { get; set; }

		[DefaultValue("")]
		public string EncryptedTwoFactorDuo
		{
			get
			{
				string result = null;

				try
				{
					// Inner layer: encrypted with the application password.
					result = Managed.EncryptWithPasswordAsString(this.TwoFactorDuo, this.ApplicationPassword.ConvertToUnsecureString()); ;

					if (this.ApplicationPasswordEncrypt)
					{
						if (this.EncryptionInfo != null)
						{
							// The outer master-key layer is added only when both conditions hold.
							// If this second step throws, result still holds the inner-only text.
							// If the first step throws, the getter returns null.
							result = Managed.EncryptWithPasswordAsString(result, Encoding.UTF8.GetString(AdvancedEncryptionManager.Masterkey));
						}
					}
				}
				catch (DaldevelCryptoException ex)
				{
					LogManager.LogError(ex);
				}

				return result;
			}
			set
			{
				// Null or empty input leaves TwoFactorDuo unchanged.
				if (string.IsNullOrEmpty(value))
				{
					return;
				}

				// The options are password-protected but not yet unlocked, so the ciphertext is
				// held for later.
				if (this.ApplicationPasswordEncrypt && this.ApplicationPassword == null)
				{
					this.EncryptedTwoFactorDuoPlain = value;
					return;
				}

				string input = value;

				try
				{
					// After the return above, ApplicationPassword is non-null whenever
					// ApplicationPasswordEncrypt is true. So this test passes exactly when
					// ApplicationPasswordEncrypt is true.
					if (this.ApplicationPasswordEncrypt && (this.EncryptionInfo != null || this.ApplicationPassword != null))
					{
						input = Managed.DecryptWithPasswordAsString(value, Encoding.UTF8.GetString(AdvancedEncryptionManager.Masterkey));
					}

					// Layers are removed in reverse order: the master key first, then the
					// application password.
					input = Managed.DecryptWithPasswordAsString(input, this.ApplicationPassword.ConvertToUnsecureString());
				}
				catch (DaldevelCryptoException ex)
				{
					// Read before the application password is given: kept until the application is unlocked.
					LogManager.LogDebug(ex);
					// Only DaldevelCryptoException is caught here; any other exception propagates
					// to the caller.
					this.EncryptedTwoFactorDuoPlain = value;
					return;
				}

				// The secret is assigned only after every layer has decrypted.
				this.TwoFactorDuo = input;
			}
		}

		[XmlIgnore]
		public string EncryptedTwoFactorDuoPlain { get; set; }

		[DefaultValue("")]
		public string EncryptedTwoFactorGoogleAuthenticator
		{
			get
			{
				string result = null;

				try
				{
					result = Managed.EncryptWithPasswordAsString(this.TwoFactorGoogleAuthenticator, this.ApplicationPassword.ConvertToUnsecureString());

					if (this.ApplicationPasswordEncrypt)
					{
						if (this.EncryptionInfo != null)
						{
							result = Managed.EncryptWithPasswordAsString(result, Encoding.UTF8.GetString(AdvancedEncryptionManager.Masterkey));
						}
					}
				}
				catch (DaldevelCryptoException ex)
				{
					LogManager.LogError(ex);
				}

				return result;
			}
			set
			{
				if (string.IsNullOrEmpty(value))
				{
					return;
				}

				// Held unread until the password is given, like the Duo secret.
				if (this.ApplicationPasswordEncrypt && this.ApplicationPassword == null)
				{
					this.EncryptedTwoFactorGoogleAuthenticatorPlain = value;
					return;
				}

				string input = value;

				try
				{
					if (this.ApplicationPasswordEncrypt && (this.EncryptionInfo != null || this.ApplicationPassword != null))
					{
						input = Managed.DecryptWithPasswordAsString(value, Encoding.UTF8.GetString(AdvancedEncryptionManager.Masterkey));
					}

					input = Managed.DecryptWithPasswordAsString(input, this.ApplicationPassword.ConvertToUnsecureString());
				}
				catch (DaldevelCryptoException ex)
				{
					// Read before the application password is given: kept until the application is unlocked.
					LogManager.LogDebug(ex);
					this.EncryptedTwoFactorGoogleAuthenticatorPlain = value;
					return;
				}

				this.TwoFactorGoogleAuthenticator = input;
			}
		}

		[XmlIgnore]
		public string EncryptedTwoFactorGoogleAuthenticatorPlain { get; set; }

		[DefaultValue("")]
		public string EncryptedTwoFactorYubiKey
		{
			get
			{
				string result = null;

				try
				{
					result = Managed.EncryptWithPasswordAsString(this.TwoFactorYubiKey, this.ApplicationPassword.ConvertToUnsecureString());

					if (this.ApplicationPasswordEncrypt)
					{
						if (this.EncryptionInfo != null)
						{
							result = Managed.EncryptWithPasswordAsString(result, Encoding.UTF8.GetString(AdvancedEncryptionManager.Masterkey));
						}
					}
				}
				catch (DaldevelCryptoException ex)
				{
					LogManager.LogError(ex);
				}

				return result;
			}
			set
			{
				if (string.IsNullOrEmpty(value))
				{
					return;
				}

				// Held unread until the password is given, like the Duo secret.
				if (this.ApplicationPasswordEncrypt && this.ApplicationPassword == null)
				{
					this.EncryptedTwoFactorYubiKeyPlain = value;
					return;
				}

				string input = value;

				try
				{
					if (this.ApplicationPasswordEncrypt && (this.EncryptionInfo != null || this.ApplicationPassword != null))
					{
						input = Managed.DecryptWithPasswordAsString(value, Encoding.UTF8.GetString(AdvancedEncryptionManager.Masterkey));
					}

					input = Managed.DecryptWithPasswordAsString(input, this.ApplicationPassword.ConvertToUnsecureString());
				}
				catch (DaldevelCryptoException ex)
				{
					// Read before the application password is given: kept until the application is unlocked.
					LogManager.LogDebug(ex);
					this.EncryptedTwoFactorYubiKeyPlain = value;
					return;
				}

				this.TwoFactorYubiKey = input;
			}
		}

		[XmlIgnore]
		public string EncryptedTwoFactorYubiKeyPlain { get; set; }

		[DefaultValue("")]
		public string EncryptionInfo { get; set; }

		[DefaultValue(RDPEngineMac.FreeRDP)]
		public RDPEngineMac EngineMac { get; set; }

		[DefaultValue(true)]
		public bool EnsureKeePassPresent { get; set; }

		[DefaultValue(true)]
		public bool EnsurePasswordVaultManagerPresent { get; set; }

		[DefaultValue("")]
		public string ErrorCompany { get; set; }

		[DefaultValue("")]
		public string ErrorEmail { get; set; }

		[DefaultValue(true)]
		public bool ErrorIncludeDiagnostic { get; set; }

		[DefaultValue("")]
		public string ErrorName { get; set; }

		/// <summary>
		/// The getter returns a new array, so changes to it do not reach excludedTypes. The setter
		/// replaces the contents, and null empties the list.
		/// </summary>
		public string[] ExcludedTypes
		{
			get
			{
				return this.excludedTypes.ToArray();
			}

			set
			{
				this.excludedTypes.Clear();

				if (value != null)
				{
					this.excludedTypes.AddRange(value);
				}
			}
		}

		/// <summary>
		/// Follows the same copy-and-replace pattern as ExcludedTypes, over the override list.
		/// </summary>
		public CustomInstallationPath[] ExecutableOverrideArray
		{
			get
			{
				return this.ExecutableOverrideList.ToArray();
			}

			set
			{
				this.ExecutableOverrideList.Clear();

				if (value != null)
				{
					this.ExecutableOverrideList.AddRange(value);
				}
			}
		}

		/// <summary>
		/// The live list is not serialized; ExecutableOverrideArray is the saved form.
		/// </summary>
		[XmlIgnore]
		public List<CustomInstallationPath> ExecutableOverrideList => this.executableOverrideList;

		[DefaultValue(false)]
		public bool ExpandSelectionTreeView { get; set; }

		[DefaultValue(false)]
		public bool FavoriteApplyFilter { get; set; }

		[DefaultValue(AllConnectionView.Favorites)]
		public AllConnectionView FavoriteConnectionView { get; set; }

		[DefaultValue(true)]
		public bool FavoriteShowSubConnections { get; set; }

		[DefaultValue("")]
		public string FilezillaInstallationPath { get; set; }

		/// <summary>
		/// Only filters that are non-blank after trimming are saved, and they are saved untrimmed.
		/// For example, "a", " ", null and " b" save as "a" and " b".
		/// </summary>
		public string[] FilterArray
		{
			get
			{
				var list = new List<string>();

				foreach (var t in this.Filters)
				{
					if (!string.IsNullOrEmpty(StringUtils.NullToEmpty(t).Trim()))
					{
						list.Add(t);
					}
				}

				return list.ToArray();
			}

			set
			{
				// Cleared even when the value is null, so null leaves no filters. Blank entries
				// are not removed on load; they are dropped only on the next save.
				this.Filters.Clear();

				if (value == null) 
				{
					return;
				}

				foreach (string t in value)
				{
					this.Filters.Add(t);  
				}
			}
		}

		[DefaultValue(false)]
		public bool FilterIgnoreDiacriticalMarks { get; set; }

		[DefaultValue(300)]
		public int FilterInterval { get; set; }

		[DefaultValue(FilterLocation.Off)]
		public FilterLocation FilterLocation { get; set; }

		[DefaultValue(10)]
		public int FilterMaxItem { get; set; }

		[DefaultValue(NavigationFilterMode.Filter)]
		public NavigationFilterMode FilterMode { get; set; }

		/// <summary>
		/// Bound, editable view of the filters. FilterArray is the form that gets persisted.
		/// </summary>
		[XmlIgnore]
		public SortableBindingList<string> Filters => this.filters;

		[DefaultValue(false)]
		public bool FilterTreeListOnlyOnEnterKeySearchOption { get; set; }
	}
}

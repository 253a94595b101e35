/*
 * Imports local connections into a Hub vault as typed Hub entries. Connect makes sure the host has
 * a scheme, logs in once through a lazily created web client, and wraps that client's bearer and
 * refresh tokens in a context. It then stores the resulting hub instance in a static field, and
 * ImportEntry sends every entry to that instance, so a Connect that succeeds must come before any
 * import. CreateEntry turns a connection's data-entry type into a matching Hub entry object.
 * ConnectionToHubEntry then sets name, ID, credentials, documentation, vault and tags, and imports
 * it. All state is static, so every caller in the process shares the client, the login flag and
 * the chosen instance.
 */
using Daldevel.Cloud.ApiWrapper;
using Daldevel.Cloud.ApiWrapper.Models;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.Options;
using Daldevel.RemoteDesktopManager.Business.PasswordManagers;
using static Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.RemoteDesktopManager.RDMOProxy;
using Daldevel.RemoteDesktopManager.Services;
using Daldevel.Hub.Interoperability.Common;
using Daldevel.Hub.Interoperability.Entities;
using Daldevel.Hub.Interoperability.Entities.Authentication;
using Daldevel.Hub.Interoperability.Entities.Entries;
using Daldevel.Hub.Interoperability.Entities.Instances;
using Daldevel.Hub.Interoperability.Exceptions;
using Daldevel.Hub.Interoperability.Handler;
using Daldevel.Hub.Interoperability.Manager;
using Daldevel.Utils;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// Static holder for one import session: the client, the login flag and the hub instance live
    /// for the whole process, so a second Connect reuses them and does not start fresh.
    /// </summary>
    public static class DaldevelHubImporterManager
    {
        /// <summary>
        /// Backing field for HubClientImporter. It stays null until the getter first runs.
        /// </summary>
        static RDMOWebApiClient hubClientImporter;

        /// <summary>
        /// Builds the client on first access and returns that same instance on every later access,
        /// so tokens and email read from it in Connect come from one shared object.
        /// </summary>
        public static RDMOWebApiClient HubClientImporter
        {
            get
            {
                if (hubClientImporter == null)
                {
                    hubClientImporter = new RDMOWebApiClient(new RDMOManager.CloudManagerWrapper());
                }

                return hubClientImporter;
            }
        }

        /// <summary>
        /// Set to true by Connect after a login succeeds. While it stays true, Connect skips the
        /// login step. In this class only the public setter can set it back to false and force a
        /// new login.
        /// </summary>
        static bool isLogged;

        public static bool IsLogged
        {
            get
            {
                return isLogged;
            }
            set
            {
                 isLogged = value;
            }
        }

        /// <summary>
        /// Hub instance that ImportEntry writes to. Only the success path of Connect assigns it, so
        /// it is null until a first Connect succeeds. If a later Connect throws, it keeps the
        /// instance from the earlier call.
        /// </summary>
        static HubInstance hubInstanceToUse;

        /// <summary>
        /// Returns true once a hub instance is ready for imports. Errors during login return false
        /// without a message here. Hub errors show a message to the user and also return false. A
        /// null host throws on the first line, before any check.
        /// </summary>
        public static bool Connect(string host, string masterKey)
        {
            if (!host.ToLowerInvariant().StartsWith("http:") && !host.ToLowerInvariant().StartsWith("https:"))
            {
                host = "https://" + host;
            }
            // Login runs only once per process. After it succeeds, later calls go straight to
            // building the token context.
            if (!IsLogged)
            {
                if (!DaldevelHubManager.Login(HubClientImporter))
                {
                    return false;
                }

                IsLogged = true;
            }

            // Tokens are read after the login step, so they hold whatever bearer and refresh
            // tokens that login left on the client.
            LucidTokens tokens = new LucidTokens()
            {
                AccessToken = HubClientImporter.BearerToken,
                RefreshToken = HubClientImporter.RefreshToken
            };

            var loginParameters = CloudManager.GetLoginParameters();
            LucidContext context = new LucidContext(loginParameters.ClientID, tokens, loginParameters.Authority);
            // When the context raises a token update, the handler passes the tokens object built
            // above back to the client.
            context.OnUpdateLucidTokens += (sender, args) =>
            {
                HubClientImporter.UpdateTokens(tokens);
            };

            try
            {
                // If the registry already holds an instance for this host and the client's email,
                // it is reused and masterKey is not used. Otherwise HubManager.Connect opens a new
                // one with the master key and the token context.
                hubInstanceToUse = HubInstanceRegistry.Has(host, HubClientImporter.Email) ? HubInstanceRegistry.Get(host, HubClientImporter.Email) : HubManager.Connect(host, masterKey, context);
            }
            catch (InvalidMasterKeyHubException ex)
            {
                // A rejected master key gets its own access-denied message. Its detailed text goes
                // only to the debug log, at info level, not to the user.
                UIService.ShowErrorMessage(MsgResources.AccessDeniedMakeSureYourHostAndMasterKeyAreValid);
                LogManager.LogDebug(ex.DetailedMessage, DebugLevel.Info);
                return false;
            }
            catch (HubException ex)
            {
                // Any other hub failure shows both the message and the detailed message, joined by
                // a colon, inside the generic error text.
                UIService.ShowErrorMessage(string.Format(MsgResources.AnErrorOccuredX, $"{ex.Message}:{ex.DetailedMessage}"));
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns the hubs listed by the importer client's web client, or null when that web
        /// client is null.
        /// </summary>
        public static PasswordHub[] GetPasswordHubUrls()
        {
            var hubClient = HubClientImporter;
            if (hubClient == null)
            {
                return null;
            }

            var webClient = hubClient.WebClient;
            if (webClient == null)
            {
                return null;
            }

            // The Data of the request result is returned as it comes, so a caller may get null or
            // an empty array and must handle both.
            return webClient.GetHubs().Data;
        }

        /// <summary>
        /// Asks the given instance for its vaults. On success it returns the data. On failure it
        /// shows the detailed message to the user and returns null, so callers have to check for
        /// null before they iterate.
        /// </summary>
        public static HubVault[] GetVaults(HubInstance hubInstance)
        {
            HubRequestResult<HubVault[]> hubVaults = hubInstance.GetVaults();

            if (hubVaults.Success)
            {
                return hubVaults.Data;
            }
            else
            {
                UIService.ShowErrorMessage(string.Format(MsgResources.AnErrorOccuredX, hubVaults.DetailedMessage));
                return null;
            }
        }

        /// <summary>
        /// Adds one entry to the instance chosen by the last successful Connect. A failure is
        /// logged silently rather than shown, and the method returns false so the caller can record
        /// the connection.
        /// </summary>
        public static bool ImportEntry(HubEntry hubEntry)
        {
            var hubEntryAdd = Importer.AddEntry(hubInstanceToUse, hubEntry);

            if (!hubEntryAdd.Success)
            {
                // The log uses the detailed message when it has text and otherwise falls back to
                // the short message.
                LogManager.LogSilentError(string.IsNullOrEmpty(hubEntryAdd.DetailedMessage) ? hubEntryAdd.Message : hubEntryAdd.DetailedMessage);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Turns one connection into a Hub entry through the ref parameter, based on its data-entry
        /// type. Only the Alarm case imports by itself and returns true. Every other handled case
        /// only assigns hubEntry and returns false, leaving the import to the caller. Types not
        /// listed here, and wallet types not listed, leave hubEntry as it was passed in.
        /// </summary>
        static bool CreateEntry(Guid hubVaultID, bool overrideGroups, DataEntryConnectionTypeInfo dataEntryType, Connection conn, List<Connection> failedList, ref HubEntry hubEntry)
        {
            switch (dataEntryType.DataEntryConnectionType)
            {
                // One alarm connection can hold several alarm values. Each value becomes its own
                // entry and is imported right away inside this loop.
                case DataEntryConnectionType.Alarm:
                    {
                        var entries = DataEntryAlarmConnectionTypeDescriptor.GetDataEntryAlarmValues(dataEntryType);
                        if (entries != null)
                        {
                            for (int index = 0; index < entries.Length; index++)
                            {
                                var entryvalue = entries[index];
                                AlarmEntry alarm = new AlarmEntry
                                {
                                    AlarmCode = entryvalue.AlarmCode,
                                    EmpCode = entryvalue.EmployeeCode,
                                    EmpName = entryvalue.Employee
                                };

                                hubEntry = alarm;
                                // Names stay distinct across values. For a connection "Gate" with
                                // three values, the entries are named "Gate", "Gate 1" and "Gate
                                // 2".
                                if (index == 0)
                                {
                                    hubEntry.Name = conn.Name;
                                }
                                else
                                {
                                    hubEntry.Name = string.Format("{0} {1}", conn.Name, index);
                                }

                                hubEntry.Description = conn.Description;
                                hubEntry.VaultID = hubVaultID;

                                // Tags start from the connection's keyword values, and the
                                // connection's non-empty group names are added to them unless
                                // overrideGroups is set.
                                var keywords = KeywordsManager.GetKeywords(conn.MetaInformation.Keywords, conn.ToSingleArray());

                                List<string> importedKeywords = new List<string>();
                                foreach (var keyword in keywords.ToArray())
                                {
                                    importedKeywords.Add(keyword.Value);
                                }

                                if (!overrideGroups)
                                {
                                    if (conn.Groups.Length > 0)
                                    {
                                        foreach (string groupName in conn.Groups)
                                        {
                                            if (!string.IsNullOrEmpty(groupName))
                                            {
                                                importedKeywords.Add(groupName);
                                            }
                                        }
                                    }
                                }

                                hubEntry.Tags = importedKeywords.ToArray();
                                // A failed value adds the connection to failedList. If several
                                // values of one connection fail, that connection appears in the
                                // list once per failed value.
                                if (!ImportEntry(hubEntry))
                                {
                                    failedList.Add(conn);
                                }

                                // Resetting after each value means hubEntry is null when the Alarm
                                // case returns, so a caller passing it on to ConnectionToHubEntry
                                // finds nothing to import.
                                hubEntry = null;
                            }
                        }
                        // True here means the alarm values were imported inside this method, or
                        // that there were none.
                        return true;
                    }

                // Bank account fields are copied one to one from the data entry, and nothing else
                // is set here.
                case DataEntryConnectionType.BankAccount:
                    {
                        {
                            BankAccountEntry entry = new BankAccountEntry
                            {
                                PIN = conn.DataEntry.BankPin,
                                SWIFT = conn.DataEntry.BankSWIFT,
                                Address = conn.DataEntry.BankAccountAddress,
                                BankName = conn.DataEntry.BankName,
                                BankBranch = conn.DataEntry.BankBranch,
                                Contact = conn.DataEntry.BankContact,
                                Phone = conn.DataEntry.BankPhone,
                                RoutingNumber = conn.DataEntry.BankRoutingNumber,
                                AccountOwner = conn.DataEntry.BankAccountOwner,
                                AccountType = conn.DataEntry.BankAccountType
                            };
                            hubEntry = entry;
                        }

                        break;
                    }

                case DataEntryConnectionType.Credential:
                    {
                        // Without a URL the credential becomes a plain credential entry. With a
                        // URL it becomes a website entry, so that the browser-extension settings
                        // can be carried over.
                        if (string.IsNullOrEmpty(conn.DataEntry.Url))
                        {
                            CredentialEntry entry = new CredentialEntry();
                            hubEntry = entry;
                        }
                        else
                        {
                            var tmp = new WebsiteEntry();
                            tmp.ExtEnabled = conn.DataEntry.EnableWebBrowserExtension;
                            // Url match maps to base-domain matching. Host and regular-expression
                            // matches both map to exact-host matching. Any other value falls back
                            // to base domain.
                            switch (conn.DataEntry.BrowserExtensionLinkerCompareTypeAccount)
                            {
                                case BrowserExtensionLinkerCompareType.Url:
                                    tmp.MatchDetectionType = MatchDetectionType.BaseDomain;
                                    break;
                                case BrowserExtensionLinkerCompareType.Host:
                                    tmp.MatchDetectionType = MatchDetectionType.ExactHost;
                                    break;
                                case BrowserExtensionLinkerCompareType.RegularExpression:
                                    tmp.MatchDetectionType = MatchDetectionType.ExactHost;
                                    break;
                                default:
                                    tmp.MatchDetectionType = MatchDetectionType.BaseDomain;
                                    break;
                            }
                            tmp.Url = conn.DataEntry.Url;
                            hubEntry = tmp;
                        }
                    }
                    break;

                case DataEntryConnectionType.CreditCard:
                    {
                        CreditCardEntry entry = new CreditCardEntry
                        {
                            PIN = conn.DataEntry.CreditCardPin
                        };
                        var validFrom = conn.DataEntry.CreditCardValidFromDate;
                        if (validFrom.HasValue)
                        {
                            // Only the date part of each validity date is kept, so a value of
                            // 2024-05-01 14:30 is stored as 2024-05-01 00:00. A missing date
                            // leaves the entry's default in place.
                            entry.ValidFrom = validFrom.Value.Date;
                        }
                        var validUntil = conn.DataEntry.CreditCardExpirationDate;
                        if (validUntil.HasValue)
                        {
                            entry.ValidUntil = validUntil.Value.Date;
                        }
                        entry.ValidationCode = conn.DataEntry.CreditCardSecurity;
                        entry.CardOwner = conn.DataEntry.CreditCardOwner;
                        entry.VerifiedBy = conn.DataEntry.CreditCardVerifiedBy;
                        entry.Password = conn.DataEntry.CreditCardPassword;
                        entry.InternationalPhone = conn.DataEntry.CreditCardInternationalServicePhone;
                        entry.CustomerPhone = conn.DataEntry.CreditCardCustomerServicePhone;
                        entry.IssuingBank = conn.DataEntry.CreditCardIssuingBank;
                        entry.CardNumber = conn.DataEntry.CreditCardNumber;
                        entry.CardType = conn.DataEntry.CreditCardType;
                        entry.SecureCode = conn.DataEntry.CreditCardSecureCode;

                        hubEntry = entry;
                        break;
                    }

                // Only driver licence, SIN and health wallet types produce an entry. Any other
                // wallet type leaves hubEntry unchanged.
                case DataEntryConnectionType.Wallet:

                    switch (conn.DataEntry.WalletType)
                    {
                        case DataEntryWalletType.DriverLicense:
                            {
                                DriverLicenseEntry entry = new DriverLicenseEntry()
                                {
                                    LicenseNumber = conn.DataEntry.WalletDriverLicense
                                };
                                hubEntry = entry;
                                break;
                            }
                        case DataEntryWalletType.Sin:
                            {
                                SINEntry entry = new SINEntry()
                                {
                                    SIN = conn.DataEntry.WalletSocialSecurityNumber
                                };
                                hubEntry = entry;
                                break;
                            }
                        case DataEntryWalletType.Health:
                            {
                                MembershipEntry entry = new MembershipEntry()
                                {
                                    Membership = conn.DataEntry.WalletMembership
                                };
                                hubEntry = entry;
                                break;
                            }
                        default:
                            break;
                    }
                    break;

                case DataEntryConnectionType.Email:
                    {
                        // The authentication enums are cast to long because the Hub entry stores
                        // them as numbers. The remaining incoming and outgoing server settings are
                        // copied field by field.
                        EmailAccountEntry entry = new EmailAccountEntry
                        {
                            POP3Port = conn.DataEntry.EmailPOP3Port,
                            IMAPAuth = (long)conn.DataEntry.EmailIMAPAuthentication,
                            SMTPHostName = conn.DataEntry.EmailSMTPHostName,
                            SMTPUsername = conn.DataEntry.EmailSMTPUserName,
                            SMTPSameSetting = conn.DataEntry.EmailSMTPUseSamesAsIncoming,
                            IMAPPort = conn.DataEntry.EmailIMAPPort,
                            POP3SSL3 = conn.DataEntry.EmailPOP3SSL,
                            IMAPHostName = conn.DataEntry.EmailIMAPHostName,
                            AccountName = conn.DataEntry.EmailYourName,
                            IMAPPassword = conn.DataEntry.EmailIMAPPassword,
                            SMTPSSL3 = conn.DataEntry.EmailSMTPSSL,
                            SMTPPassword = conn.DataEntry.EmailSMTPPassword,
                            IMAPSSL3 = conn.DataEntry.EmailIMAPSSL,
                            POP3Password = conn.DataEntry.EmailPOP3Password,
                            POP3Auth = (long)conn.DataEntry.EmailPOP3Authentication,
                            SMTPReqAuth = conn.DataEntry.EmailSMTPRequiresAuthentication,
                            SMIME = conn.DataEntry.EmailSMIME,
                            EmailAddress = conn.DataEntry.Email,
                            POP3Username = conn.DataEntry.EmailPOP3UserName,
                            SMTPAuth = (long)conn.DataEntry.EmailSMTPAuthentication,
                            POP3HostName = conn.DataEntry.EmailPOP3HostName,
                            SMTPPPort = conn.DataEntry.EmailSMTPPort,
                            IMAPUsername = conn.DataEntry.EmailIMAPUserName
                        };
                        hubEntry = entry;
                        break;
                    }

                case DataEntryConnectionType.SecureNote:
                    {
                        // The note is copied as its RTF text, and the protected flag decides
                        // whether the note starts hidden.
                        SecureNoteEntry entry = new SecureNoteEntry
                        {
                            Note = conn.DataEntry.SecureNoteRtf,
                            StartHidden = conn.DataEntry.SecureNoteIsProtected
                        };
                        hubEntry = entry;
                        break;
                    }

                case DataEntryConnectionType.Passport:
                    {
                        // The expiration date is not nullable here and is cut to its date part.
                        // Gender is stored as the enum's numeric value.
                        PassportEntry entry = new PassportEntry
                        {
                            Country = conn.DataEntry.PassportCountryCode,
                            ExpirationDate = conn.DataEntry.PassportExpiration.Date,
                            FirstName = conn.DataEntry.PassportFirstName,
                            Gender = (long)conn.DataEntry.PassportGender,
                            LastName = conn.DataEntry.PassportLastName,
                            MiddleName = conn.DataEntry.PassportMiddleName,
                            PassportNumber = conn.DataEntry.PassportNumber
                        };
                        hubEntry = entry;
                        break;
                    }

                case DataEntryConnectionType.SafeDeposit:
                    {
                        SafetyDepositEntry entry = new SafetyDepositEntry
                        {
                            Address = conn.DataEntry.SafeDepositAddress,
                            BoxNumber = conn.DataEntry.SafeDepositBoxNumber,
                            Institution = conn.DataEntry.SafeDepositInstitution,
                            Passcode = conn.DataEntry.SafeDepositPasscode,
                            Phone = conn.DataEntry.SafeDepositCustomerServiceNumber
                        };
                        hubEntry = entry;
                        break;
                    }

                // Same match mapping as the credential website case, but it reads the Web-specific
                // extension flag and compare type.
                case DataEntryConnectionType.Web:
                    {
                        var tmp = new WebsiteEntry();
                        tmp.ExtEnabled = conn.DataEntry.WebEnableWebBrowserExtension;
                        switch (conn.DataEntry.BrowserExtensionLinkerCompareTypeWeb)
                        {
                            case BrowserExtensionLinkerCompareType.Url:
                                tmp.MatchDetectionType = MatchDetectionType.BaseDomain;
                                break;
                            case BrowserExtensionLinkerCompareType.Host:
                                tmp.MatchDetectionType = MatchDetectionType.ExactHost;
                                break;
                            case BrowserExtensionLinkerCompareType.RegularExpression:
                                tmp.MatchDetectionType = MatchDetectionType.ExactHost;
                                break;
                            default:
                                tmp.MatchDetectionType = MatchDetectionType.BaseDomain;
                                break;
                        }
                        tmp.Url = conn.DataEntry.Url;
                        hubEntry = tmp;
                        break;
                    }

                case DataEntryConnectionType.Wifi:
                    {
                        // Wireless security is stored as a number. The other network and
                        // base-station settings are copied directly.
                        WifiEntry entry = new WifiEntry
                        {
                            IPAddress = conn.DataEntry.WifiServerIpAddress,
                            SupportPhone = conn.DataEntry.WifiSupportPhoneNumber,
                            WirelessSecurity = (long)conn.DataEntry.WifiWirelessSecurity,
                            AttachStoragePassword = conn.DataEntry.WifiAttachedStoragePassword,
                            WirelessNetworkPassword = conn.DataEntry.WifiWirelessNetworkPassword,
                            StationName = conn.DataEntry.WifiBaseStationName,
                            NetworkName = conn.DataEntry.WifiNetworkName,
                            StationPassword = conn.DataEntry.WifiBaseStationPassword,
                            AirportID = conn.DataEntry.WifiAirPortId
                        };
                        hubEntry = entry;
                        break;
                    }

                // Purchase and renewal dates are copied only when present, and unlike the credit
                // card dates they keep their time part.
                case DataEntryConnectionType.SoftwareLicense:
                    var tmpEntry = new SoftwareLicenseEntry();

                    var softwarePurchase = conn.DataEntry.SoftwarePurchase;
                    if (softwarePurchase.HasValue)
                    {
                        tmpEntry.PurchaseDate = softwarePurchase.Value;
                    }

                    var softwareExpiration = conn.DataEntry.SoftwareExpiration;
                    if (softwareExpiration.HasValue)
                    {
                        tmpEntry.RenewalDate = softwareExpiration.Value;
                    }

                    tmpEntry.LicensedTo = conn.DataEntry.SoftwareUserName;
                    tmpEntry.AssociatedEmail = conn.DataEntry.SoftwareEmail;
                    tmpEntry.DownloadUrl = conn.DataEntry.DownloadUrl;
                    tmpEntry.AutoRenewal = conn.DataEntry.SoftwareIsAutomaticRenewal;
                    tmpEntry.Licenses = conn.DataEntry.SoftwareSerials;
                    tmpEntry.Build = conn.DataEntry.SoftwareBuild;
                    tmpEntry.Language = conn.DataEntry.SoftwareLanguage;
                    tmpEntry.LicenseCount = conn.DataEntry.SoftwareLicenseCount;
                    tmpEntry.Manufacturer = conn.DataEntry.SoftwareManufacturer;
                    tmpEntry.Software = conn.DataEntry.Software;
                    tmpEntry.Subscription = conn.DataEntry.SoftwareIsSubscription;
                    tmpEntry.Supplier = conn.DataEntry.SoftwareSupplier;
                    tmpEntry.Version = conn.DataEntry.SoftwareVersion;
                    hubEntry = tmpEntry;
                    break;
            }

            // Every case except Alarm reaches this point. False tells the caller that hubEntry
            // still needs to be imported.
            return false;
        }

        /// <summary>
        /// Completes an entry built by CreateEntry and imports it. A null entry counts as success,
        /// because there is nothing left to send. Otherwise the result is that of ImportEntry.
        /// </summary>
        static bool ConnectionToHubEntry(Connection connection, HubEntry hubEntry, Guid vaultID, Connection[] allConnection, bool overrideGroups, bool useNewID = false)
        {
            // After the Alarm case, hubEntry is null, so the connection counts as already handled
            // instead of failed.
            if (hubEntry == null)
            {
                return true;
            }

            // The name is always overwritten with the connection's name, so no index suffix like
            // the Alarm one is applied here.
            hubEntry.Name = connection.Name;

            // With useNewID the entry gets a fresh GUID and does not clash with an existing entry
            // that has the connection's own ID. Otherwise that ID is reused.
            if (useNewID)
            {
                hubEntry.ID = Guid.NewGuid();
            }
            else
            {
                hubEntry.ID = connection.ID;
            }

            // Looks in allConnection for a connection whose ID, as a string and ignoring case,
            // matches either the credential connection ID or the personal connection ID.
            var credential = allConnection.FirstOrDefault(c => string.Equals(c.ID.ToString(), connection.CredentialConnectionID, StringComparison.OrdinalIgnoreCase)
            || string.Equals(c.ID.ToString(), connection.PersonalConnectionID, StringComparison.OrdinalIgnoreCase));
            if (credential != null)
            {
                // When a linked credential exists, the entry points to it by ID and does not copy
                // secrets. A literal comparison on the credential connection ID decides which of
                // the two IDs is used.
                hubEntry.Credential.SourceCredentialID = connection.CredentialConnectionID == "00000000-0000-0000-0000-000000000000" ? connection.PersonalConnectionID.ToGuid() : connection.CredentialConnectionID.ToGuid();
            }
            else
            {
                // With no linked credential found, the password, username and domain resolved for
                // the connection are copied straight into the entry.
                hubEntry.Credential.Password = ConnectionTypeManager.GetHostPassword(connection, false);
                hubEntry.Credential.Username = ConnectionTypeManager.GetHostUserName(connection, false);
                hubEntry.Credential.Domain = ConnectionTypeManager.GetHostDomain(connection, false);
            }

            // The description goes into Documentation here, while the Alarm path writes it to
            // Description.
            hubEntry.Documentation = connection.Description;
            hubEntry.VaultID = vaultID;

            // Tags follow the same rule as in the Alarm case: keyword values first, then non-empty
            // group names unless overrideGroups is set.
            var keywords = KeywordsManager.GetKeywords(connection.MetaInformation.Keywords, connection.ToSingleArray());

            var importedKeywords = new List<string>();
            foreach (var keyword in keywords.ToArray())
            {
                importedKeywords.Add(keyword.Value);
            }

            if (!overrideGroups)
            {
                if (connection.Groups.Length > 0)
                {
                    foreach (string groupName in connection.Groups)
                    {
                        if (!string.IsNullOrEmpty(groupName))
                        {
                            importedKeywords.Add(groupName);
                        }
                    }
                }
            }

            hubEntry.Tags = importedKeywords.ToArray();

            // The vault ID was set just above, but the import still goes to the instance stored by
            // the last Connect.
            return ImportEntry(hubEntry);
        }
    }
}

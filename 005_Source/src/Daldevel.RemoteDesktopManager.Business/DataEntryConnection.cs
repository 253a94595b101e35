using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// The settings of a data entry (<see cref="ConnectionType.DataEntry"/>): web account, credit card, e-mail account, ...
    /// An entry can be of several kinds at once (<see cref="ConnectionTypes"/>).
    /// </summary>
    public class DataEntryConnection
    {
        private const char UrlSeparator = ';';

        public List<DataEntryConnectionTypeInfo> ConnectionTypes { get; set; } = new List<DataEntryConnectionTypeInfo>();

        [XmlIgnore]
        public DataEntryConnectionTypeInfo[] ConnectionTypeInfos
        {
            get { return ConnectionTypes == null ? new DataEntryConnectionTypeInfo[0] : ConnectionTypes.Where(info => info != null).ToArray(); }
        }

        public DataEntryAction DefaultAction { get; set; }

        public string CredentialConnectionID { get; set; }

        public string SendKeyCredentialConnectionID { get; set; }

        public string Host { get; set; }

        public string Employee { get; set; }

        public bool HasType(DataEntryConnectionType dataEntryConnectionType)
        {
            return ConnectionTypeInfos.Any(info => info.DataEntryConnectionType == dataEntryConnectionType);
        }

        /// <summary>
        /// The kind of the entry: the first of its kinds.
        /// </summary>
        public DataEntryConnectionType CommonConnectionType()
        {
            var first = ConnectionTypeInfos.FirstOrDefault();
            return first == null ? default(DataEntryConnectionType) : first.DataEntryConnectionType;
        }

        public string CommonConnectionSubType()
        {
            var first = ConnectionTypeInfos.FirstOrDefault();
            return first == null ? string.Empty : first.SubConnectionType ?? string.Empty;
        }

        #region Web

        /// <summary>
        /// The address(es) of the web account, separated by ';'.
        /// </summary>
        public string Url { get; set; }

        [XmlIgnore]
        public string UrlMain
        {
            get
            {
                if (string.IsNullOrEmpty(Url))
                {
                    return string.Empty;
                }

                return Url.Split(UrlSeparator).Select(url => url.Trim()).FirstOrDefault(url => url.Length > 0) ?? string.Empty;
            }
        }

        public WebBrowserApplication BrowserApplication { get; set; }

        public bool EnableWebBrowserExtension { get; set; }

        public BrowserExtensionLinkerCompareType BrowserExtensionLinkerCompareTypeAccount { get; set; }

        public bool WebEnableWebBrowserExtension { get; set; }

        public BrowserExtensionLinkerCompareType BrowserExtensionLinkerCompareTypeWeb { get; set; }

        #endregion

        #region Bank account

        public string BankName { get; set; }

        public string BankBranch { get; set; }

        public string BankAccountAddress { get; set; }

        public string BankAccountOwner { get; set; }

        public string BankAccountType { get; set; }

        public string BankContact { get; set; }

        public string BankPhone { get; set; }

        public string BankPin { get; set; }

        public string BankRoutingNumber { get; set; }

        public string BankSWIFT { get; set; }

        #endregion

        #region Credit card

        public string CreditCardType { get; set; }

        public string CreditCardNumber { get; set; }

        public string CreditCardOwner { get; set; }

        public string CreditCardPin { get; set; }

        public string CreditCardPassword { get; set; }

        public string CreditCardSecurity { get; set; }

        public string CreditCardSecureCode { get; set; }

        public string CreditCardVerifiedBy { get; set; }

        public string CreditCardIssuingBank { get; set; }

        public string CreditCardCustomerServicePhone { get; set; }

        public string CreditCardInternationalServicePhone { get; set; }

        public DateTime? CreditCardValidFromDate { get; set; }

        public DateTime? CreditCardExpirationDate { get; set; }

        #endregion

        #region E-mail account

        public string Email { get; set; }

        public string EmailYourName { get; set; }

        public bool EmailSMIME { get; set; }

        public string EmailIMAPHostName { get; set; }

        public int EmailIMAPPort { get; set; }

        public bool EmailIMAPSSL { get; set; }

        public int EmailIMAPAuthentication { get; set; }

        public string EmailIMAPUserName { get; set; }

        public string EmailIMAPPassword { get; set; }

        public string EmailPOP3HostName { get; set; }

        public int EmailPOP3Port { get; set; }

        public bool EmailPOP3SSL { get; set; }

        public int EmailPOP3Authentication { get; set; }

        public string EmailPOP3UserName { get; set; }

        public string EmailPOP3Password { get; set; }

        public string EmailSMTPHostName { get; set; }

        public int EmailSMTPPort { get; set; }

        public bool EmailSMTPSSL { get; set; }

        public int EmailSMTPAuthentication { get; set; }

        public bool EmailSMTPRequiresAuthentication { get; set; }

        public bool EmailSMTPUseSamesAsIncoming { get; set; }

        public string EmailSMTPUserName { get; set; }

        public string EmailSMTPPassword { get; set; }

        #endregion

        #region Passport

        public string PassportNumber { get; set; }

        public string PassportCountryCode { get; set; }

        public string PassportFirstName { get; set; }

        public string PassportMiddleName { get; set; }

        public string PassportLastName { get; set; }

        public int PassportGender { get; set; }

        public DateTime PassportExpiration { get; set; }

        #endregion

        #region Safe deposit

        public string SafeDepositInstitution { get; set; }

        public string SafeDepositAddress { get; set; }

        public string SafeDepositBoxNumber { get; set; }

        public string SafeDepositPasscode { get; set; }

        public string SafeDepositCustomerServiceNumber { get; set; }

        #endregion

        #region Secure note

        public SecureNoteType SecureNoteType { get; set; }

        public string SecureNoteRtf { get; set; }

        public bool SecureNoteIsProtected { get; set; }

        #endregion

        #region Software

        public string Software { get; set; }

        public string SoftwareVersion { get; set; }

        public string SoftwareBuild { get; set; }

        public string SoftwareLanguage { get; set; }

        public string SoftwareManufacturer { get; set; }

        public string SoftwareSupplier { get; set; }

        public string SoftwareUserName { get; set; }

        public string SoftwareEmail { get; set; }

        public string SoftwareSerials { get; set; }

        public int SoftwareLicenseCount { get; set; }

        public bool SoftwareIsSubscription { get; set; }

        public bool SoftwareIsAutomaticRenewal { get; set; }

        public DateTime? SoftwarePurchase { get; set; }

        public DateTime? SoftwareExpiration { get; set; }

        public string DownloadUrl { get; set; }

        #endregion

        #region Wallet

        public DataEntryWalletType WalletType { get; set; }

        public string WalletDriverLicense { get; set; }

        public string WalletMembership { get; set; }

        public string WalletSocialSecurityNumber { get; set; }

        #endregion

        #region Wi-Fi

        public string WifiNetworkName { get; set; }

        public int WifiWirelessSecurity { get; set; }

        public string WifiWirelessNetworkPassword { get; set; }

        public string WifiBaseStationName { get; set; }

        public string WifiBaseStationPassword { get; set; }

        public string WifiAirPortId { get; set; }

        public string WifiServerIpAddress { get; set; }

        public string WifiAttachedStoragePassword { get; set; }

        public string WifiSupportPhoneNumber { get; set; }

        #endregion
    }
}

/*
 * Forwards two-factor code delivery to the RDMSManager type, either through mail server settings
 * or through Twilio, and creates RDMS connection data sources. It keeps no state. Every sending
 * method receives its mail or account settings as arguments on each call.
 */
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Common;
using Daldevel.RemoteDesktopManager.Business.Twilio.Model;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.RemoteDesktopManager.Services;

namespace Daldevel.RemoteDesktopManager.Services
{
    public class RDMSService : IRDMSService
    {
        public string ServiceName => k.a(10398);

        public bool SendTwoFactorSmsCode(string host, int port, bool emailEnableSSL, string userName, string password, string twoFactorValidationCode, string specificEmail, string fromEmail)
        {
            return RDMSManager.SendTwoFactorSmsCode(host, port, emailEnableSSL, userName, password, twoFactorValidationCode, specificEmail, fromEmail);
        }

        public Message SendTwoFactorSmsTwilio(string twilioAccountSid, string twilioAuthToken, string twilioFrom,
            TwoFactorInfo twoFactorInfo)
        {
            return RDMSManager.SendTwoFactorSmsTwilio(twilioAccountSid, twilioAuthToken, twilioFrom, twoFactorInfo);
        }

        /// <summary>
        /// Takes the same arguments as SendTwoFactorSmsCode plus isPlainText, forwarded in the same
        /// order.
        /// </summary>
        public bool SendTwoFactorValidationCode(string host, int port, bool emailEnableSSL, string userName, string password, string twoFactorValidationCode, string specificEmail, string fromEmail, bool isPlainText)
        {
            return RDMSManager.SendTwoFactorValidationCode(host, port, emailEnableSSL, userName, password, twoFactorValidationCode, specificEmail, fromEmail, isPlainText);
        }

        /// <summary>
        /// Returns a new RDMSConnectionDataSource on each call, typed as the interface, so callers
        /// never share one instance through this method.
        /// </summary>
        public IRDMSConnectionDataSource CreateRDMSConnectionDataSource()
        {
            return new RDMSConnectionDataSource();
        }
    }
}

using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// The two-factor settings of a user, stored as XML.
    /// </summary>
    public class SecurityKeyInfo
    {
        public TwoFactorInfo TwoFactorInfo { get; set; }

        public string UserInfoID { get; set; }

        public string ToXml()
        {
            return SerializationManager.SaveObjectToString(this);
        }
    }
}

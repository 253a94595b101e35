using Daldevel.RemoteDesktopManager;

namespace Daldevel.Server.Models
{
    public class UserRoamingSettingModel
    {
        public string CacheID { get; set; }

        public string Setting { get; set; }

        public UserRoamingSettingType SettingType { get; set; }
    }
}

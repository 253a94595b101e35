namespace Daldevel.RemoteDesktopManager.Business.Entities
{
    public class DuoSettingsEntity
    {
        public string ApiHostname { get; set; }

        public string DuoUsername { get; set; }

        public string IntegrationKey { get; set; }

        public string SecretKey { get; set; }
    }
}

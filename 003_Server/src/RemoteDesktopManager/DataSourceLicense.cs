namespace Daldevel.RemoteDesktopManager
{
    /// <summary>
    /// A licence serial kept in the settings of a data source.
    /// </summary>
    public class DataSourceLicense
    {
        public DataSourceLicense()
        {
        }

        public DataSourceLicense(string serial)
        {
            Serial = serial;
        }

        public string Serial { get; set; }
    }
}

namespace Daldevel.RemoteDesktopManager.Business
{
    public class CountryInfo
    {
        public CountryInfo(string countryCode, string countryName)
        {
            this.CountryCode = countryCode;
            this.CountryName = countryName;
        }

        public string CountryCode { get; }

        public string CountryName { get; }
    }
}

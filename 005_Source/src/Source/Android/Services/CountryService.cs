/*
 * Adapts the static CountryManager to ICountryService, forwarding both name and code lookups and
 * the country list without adding any logic.
 */
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Services
{
    public class CountryService : ICountryService
    {
        /// <summary>
        /// Reads CountryManager.Countries on every access instead of keeping a copy here.
        /// </summary>
        public SortableBindingList<CountryInfo> Countries => CountryManager.Countries;

        public string ServiceName => "CountryService";

        public string GetCountryCode(string countryName)
        {
            return CountryManager.GetCountryCode(countryName);
        }

        public string GetCountryName(string countryCode)
        {
            return CountryManager.GetCountryName(countryCode);
        }
    }
}

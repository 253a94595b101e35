/*
 * Exposes the static TwoFactorManager through ITwoFactorService. Descriptor lookup, by enum type
 * or by name, and data source mode validation are forwarded unchanged, and the class holds no
 * state.
 */
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Services
{
    public class TwoFactorService : ITwoFactorService
    {
        public BaseTwoFactorDescriptor[] Descriptors => TwoFactorManager.Descriptors;

        public string ServiceName => "Two Factor Service";

        public BaseTwoFactorDescriptor Find(TwoFactorAuthenticationType authenticationType)
        {
            return TwoFactorManager.Find(authenticationType);
        }

        /// <summary>
        /// Looks a descriptor up by its name string instead of by TwoFactorAuthenticationType, and
        /// returns whatever the manager returns.
        /// </summary>
        public BaseTwoFactorDescriptor FindByName(string name)
        {
           return TwoFactorManager.FindByName(name);
        }

        public bool ValidateDataSourceMode(TwoFactorInfo info, BaseConnectionDataSource dataSource)
        {
            return TwoFactorManager.ValidateDataSourceMode(info, dataSource);
        }
    }
}

/*
 * Reports that SQLite offers no security features (no users, security groups or Windows
 * authentication) while still answering that the current user is system administrator.
 */
using Daldevel.RemoteDesktopManager.Business.DataSources;
using static Daldevel.RemoteDesktopManager.Kernel;
using System;

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    public partial class SQLiteSecuritySubDataSource : DatabaseSecuritySubDataSource
    {
        public override Boolean IsSecurityGroupSupported => false;
        public override Boolean IsSupported => false;
        /// <summary>
        /// Returns true unconditionally, with no user or group check behind it.
        /// </summary>
        public override Boolean IsSystemAdministrator => true;
        public override Boolean IsUserSupported => false;
        public override Boolean IsWindowsAuthenticationSupported => false;

        public SQLiteSecuritySubDataSource()
            : base()
        {
        }
    }
}

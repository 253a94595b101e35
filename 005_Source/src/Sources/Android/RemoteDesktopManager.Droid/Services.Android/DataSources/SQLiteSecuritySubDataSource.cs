using Daldevel.RemoteDesktopManager.Business.DataSources;
using static Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.SQL.SQLType;
using Daldevel.SQL.Sync.Security;
using System;

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    public class SQLiteSecuritySubDataSource : DatabaseSecuritySubDataSource
    {
        public override Boolean IsSecurityGroupSupported => false;
        public override Boolean IsSupported => false;
        public override Boolean IsSystemAdministrator => true;
        public override Boolean IsUserSupported => false;
        public override Boolean IsWindowsAuthenticationSupported => false;

        public SQLiteSecuritySubDataSource()
            : base()
        {
        }
    }
}

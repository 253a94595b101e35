using Daldevel.RemoteDesktopManager.Dbos.Handbooks;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Utils.ExtensionMethod;
using Daldevel.RemoteDesktopManager.Utils.Security;
using Daldevel.Crypto;
using Daldevel.Utils;

namespace Daldevel.RemoteDesktopManager.Business.DataSources.SQLServer
{
    public class SQLServerHandbookSubDataSource : DatabaseHandbookSubDataSource
    {
    }
}

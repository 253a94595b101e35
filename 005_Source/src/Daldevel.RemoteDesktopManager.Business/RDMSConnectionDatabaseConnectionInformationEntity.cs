using Daldevel.RemoteDesktopManager.Business.Entities;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// An entry received from the server (<see cref="Entity"/>) with the connection read from it (<see cref="Connection"/>).
    /// </summary>
    public class RDMSConnectionDatabaseConnectionInformationEntity
    {
        public Connection Connection { get; set; }

        public ConnectionInfoEntity Entity { get; set; }
    }
}

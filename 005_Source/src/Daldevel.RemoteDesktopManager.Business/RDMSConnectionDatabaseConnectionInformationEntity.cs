using Daldevel.RemoteDesktopManager.Business.Entities;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// An entry received from the server (<see cref="d"/>) with the connection read from it (<see cref="c"/>).
    /// </summary>
    public class RDMSConnectionDatabaseConnectionInformationEntity
    {
        public Connection c { get; set; }

        public ConnectionInfoEntity d { get; set; }
    }
}

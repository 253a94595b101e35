using Daldevel.Protocols;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Builds the protocol client (FTP, SFTP, TFTP) of an entry from its settings.
    /// </summary>
    public abstract class BaseClientBuilder
    {
        /// <summary>Creates the client, set up from the entry, ready to connect.</summary>
        public abstract IDaldevelProtocolsClient ProtocolConnection();
    }
}

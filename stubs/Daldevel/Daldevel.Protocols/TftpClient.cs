// Stand-in for the maker's native protocols library (not available): a TFTP client.
using System.Net;

namespace Daldevel.Protocols
{
    /// <summary>
    /// A TFTP client. TFTP has no session: connecting only finds the server's address.
    /// </summary>
    public class TftpClient : DaldevelProtocolsClient
    {
        protected override void CloseSession()
        {
        }

        protected override string OpenSession()
        {
            Dns.GetHostAddresses(this.Host);
            return "/";
        }
    }
}

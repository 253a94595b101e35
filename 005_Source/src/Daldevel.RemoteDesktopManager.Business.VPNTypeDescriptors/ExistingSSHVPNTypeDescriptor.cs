using Daldevel.RemoteDesktopManager.Business.VPNOpeners;

namespace Daldevel.RemoteDesktopManager.Business.VPNTypeDescriptors
{
    /// <summary>
    /// A tunnel through an SSH tunnel entry of the data source. The application opens it with SSH.NET.
    /// </summary>
    public class ExistingSSHVPNTypeDescriptor : VPNTypeDescriptor
    {
        public override VPNApplication Application
        {
            get { return VPNApplication.ExistingSSH; }
        }

        public override VPNOpener CreateOpener()
        {
            return new SSHTunnelVPNOpener();
        }
    }
}

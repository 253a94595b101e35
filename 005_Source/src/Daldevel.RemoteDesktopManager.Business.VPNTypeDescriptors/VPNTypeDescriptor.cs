using Daldevel.RemoteDesktopManager.Business.VPNOpeners;

namespace Daldevel.RemoteDesktopManager.Business.VPNTypeDescriptors
{
    /// <summary>
    /// Describes a kind of VPN (application and sub type): its images, what it supports and the opener that
    /// opens and closes it.
    /// </summary>
    public abstract class VPNTypeDescriptor : BaseConnectionTypeDescriptor
    {
        public abstract VPNApplication Application { get; }

        public virtual string ApplicationSubType
        {
            get { return null; }
        }

        public override object TypeValue
        {
            get { return Application; }
        }

        public override string SubType
        {
            get { return ApplicationSubType; }
        }

        public virtual bool SupportCredentials
        {
            get { return false; }
        }

        public virtual bool SupportDynamicPort
        {
            get { return false; }
        }

        /// <summary>Creates what opens and closes this kind of VPN; null when it is not opened by the application.</summary>
        public virtual VPNOpener CreateOpener()
        {
            return null;
        }

        public virtual OpenedConnection[] GetOpenedConnections()
        {
            return new OpenedConnection[0];
        }

        public virtual bool IsOpened(Connection connection)
        {
            return false;
        }

        /// <summary>Gives the VPN of the entry the local port it listens on.</summary>
        public virtual void SetDynamicPort(Connection connection, int port)
        {
        }
    }
}

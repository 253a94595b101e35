namespace Daldevel.RemoteDesktopManager.Business.VPNOpeners
{
    /// <summary>
    /// Opens and closes one kind of VPN (application and sub type); a VPN type descriptor creates it
    /// (<see cref="VPNTypeDescriptors.VPNTypeDescriptor.CreateOpener"/>).
    /// </summary>
    public abstract class VPNOpener
    {
        public abstract VPNApplication Application { get; }

        public virtual string ApplicationSubType
        {
            get { return null; }
        }

        /// <summary>
        /// Closes the VPN opened under the name for the entry; true when it is closed.
        /// </summary>
        public abstract bool Close(string name, Connection connection);

        /// <summary>
        /// Opens the VPN of the entry.
        /// </summary>
        public abstract VpnResult Open(Connection connection);
    }
}

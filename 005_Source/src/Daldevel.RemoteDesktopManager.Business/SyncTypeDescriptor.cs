namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Describes a kind of synchronizer (entries created from an outside inventory).
    /// </summary>
    public abstract class SyncTypeDescriptor : BaseConnectionTypeDescriptor
    {
        public abstract SyncConnectionType ConnectionType { get; }

        public override object TypeValue
        {
            get { return ConnectionType; }
        }

        /// <summary>Synchronizes the entries of the synchronizer <paramref name="connection"/> into <paramref name="result"/>.</summary>
        public virtual void Sync(SyncConnectionResult result, Connection connection)
        {
        }
    }
}

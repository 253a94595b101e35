namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Describes a kind of contact.
    /// </summary>
    public abstract class ContactTypeDescriptor : BaseConnectionTypeDescriptor
    {
        public abstract ContactConnectionType ConnectionType { get; }

        public override object TypeValue
        {
            get { return ConnectionType; }
        }

        /// <summary>Whether this kind of contact can be used on this platform.</summary>
        public new virtual bool IsSupported()
        {
            return base.IsSupported;
        }
    }
}

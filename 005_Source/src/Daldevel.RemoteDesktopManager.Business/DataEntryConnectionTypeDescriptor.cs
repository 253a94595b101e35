namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Describes a kind of data entry (credit card, secure note, ...).
    /// </summary>
    public abstract class DataEntryConnectionTypeDescriptor : BaseConnectionTypeDescriptor
    {
        public abstract DataEntryConnectionType ConnectionType { get; }

        public override object TypeValue
        {
            get { return ConnectionType; }
        }

        /// <summary>No sub type is an empty one: the manager compares sub types as upper-case text.</summary>
        public override string SubType
        {
            get { return string.Empty; }
        }

        /// <summary>Copy actions the entry offers besides its user name and password.</summary>
        public virtual ConnectionCustomAction[] ClipboardCustomActions
        {
            get { return new ConnectionCustomAction[0]; }
        }
    }
}

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Secure Note data entries.
    /// </summary>
    public class DataEntrySecureNoteConnectionTypeDescriptor : DataEntryConnectionTypeDescriptor
    {
        public override DataEntryConnectionType ConnectionType => DataEntryConnectionType.SecureNote;
        public override string Name => "Secure Note";
    }
}

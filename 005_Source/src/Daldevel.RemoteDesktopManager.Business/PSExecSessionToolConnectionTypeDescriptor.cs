namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// PsExec session tools, not supported on this platform.
    /// </summary>
    public class PSExecSessionToolConnectionTypeDescriptor : SessionToolConnectionTypeDescriptor
    {
        public override SessionToolConnectionType ConnectionType => SessionToolConnectionType.PSExec;
        public override string Name => "PsExec";
    }
}

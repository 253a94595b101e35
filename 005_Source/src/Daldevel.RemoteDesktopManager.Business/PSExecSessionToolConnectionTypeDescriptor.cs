namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// PsExec session tools. Running one needs its runner, which the host has; here it has none.
    /// </summary>
    public class PSExecSessionToolConnectionTypeDescriptor : SessionToolConnectionTypeDescriptor
    {
        public override SessionToolConnectionType ConnectionType => SessionToolConnectionType.PSExec;
        public override string Name => "PsExec";
    }
}

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Report session tools. Running one needs its runner, which the host has; here it has none.
    /// </summary>
    public class ReportSessionToolConnectionTypeDescriptor : SessionToolConnectionTypeDescriptor
    {
        public override SessionToolConnectionType ConnectionType => SessionToolConnectionType.Report;
        public override string Name => "Report";
    }
}

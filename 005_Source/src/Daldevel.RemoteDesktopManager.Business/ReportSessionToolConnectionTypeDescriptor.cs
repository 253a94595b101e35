namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Report session tools, not supported on this platform.
    /// </summary>
    public class ReportSessionToolConnectionTypeDescriptor : SessionToolConnectionTypeDescriptor
    {
        public override SessionToolConnectionType ConnectionType => SessionToolConnectionType.Report;
        public override string Name => "Report";
    }
}

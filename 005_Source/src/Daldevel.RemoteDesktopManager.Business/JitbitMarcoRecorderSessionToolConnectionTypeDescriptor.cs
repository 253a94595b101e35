namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Jitbit Macro Recorder session tools, not supported on this platform.
    /// </summary>
    public class JitbitMarcoRecorderSessionToolConnectionTypeDescriptor : SessionToolConnectionTypeDescriptor
    {
        public override SessionToolConnectionType ConnectionType => SessionToolConnectionType.JitbitMacroRecorder;
        public override string Name => "Jitbit Macro Recorder";
    }
}

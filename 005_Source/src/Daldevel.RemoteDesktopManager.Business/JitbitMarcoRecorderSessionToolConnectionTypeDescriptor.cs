namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Jitbit Macro Recorder session tools. Running one needs its runner, which the host has; here it has none.
    /// </summary>
    public class JitbitMarcoRecorderSessionToolConnectionTypeDescriptor : SessionToolConnectionTypeDescriptor
    {
        public override SessionToolConnectionType ConnectionType => SessionToolConnectionType.JitbitMacroRecorder;
        public override string Name => "Jitbit Macro Recorder";
    }
}

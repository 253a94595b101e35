namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// VBScript session tools, not supported on this platform.
    /// </summary>
    public class VBScriptSessionToolConnectionTypeDescriptor : SessionToolConnectionTypeDescriptor
    {
        public override SessionToolConnectionType ConnectionType => SessionToolConnectionType.VBScript;
        public override string Name => "VBScript";
    }
}

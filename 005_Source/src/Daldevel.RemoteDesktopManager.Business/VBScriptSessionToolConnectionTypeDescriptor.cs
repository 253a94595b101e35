namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// VBScript session tools. Running one needs its runner, which the host has; here it has none.
    /// </summary>
    public class VBScriptSessionToolConnectionTypeDescriptor : SessionToolConnectionTypeDescriptor
    {
        public override SessionToolConnectionType ConnectionType => SessionToolConnectionType.VBScript;
        public override string Name => "VBScript";
    }
}

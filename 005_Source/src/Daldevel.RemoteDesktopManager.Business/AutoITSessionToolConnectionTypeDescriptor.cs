namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// AutoIt session tools. Running one needs its runner, which the host has; here it has none.
    /// </summary>
    public class AutoITSessionToolConnectionTypeDescriptor : SessionToolConnectionTypeDescriptor
    {
        public override SessionToolConnectionType ConnectionType => SessionToolConnectionType.AutoIT;
        public override string Name => "AutoIt";
    }
}

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Template session tools, not supported on this platform.
    /// </summary>
    public class TemplateSessionToolConnectionTypeDescriptor : SessionToolConnectionTypeDescriptor
    {
        public override SessionToolConnectionType ConnectionType => SessionToolConnectionType.Template;
        public override string Name => "Template";
    }
}

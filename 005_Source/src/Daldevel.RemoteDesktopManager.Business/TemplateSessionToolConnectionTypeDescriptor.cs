namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Template session tools. Running one needs its runner, which the host has; here it has none.
    /// </summary>
    public class TemplateSessionToolConnectionTypeDescriptor : SessionToolConnectionTypeDescriptor
    {
        public override SessionToolConnectionType ConnectionType => SessionToolConnectionType.Template;
        public override string Name => "Template";
    }
}

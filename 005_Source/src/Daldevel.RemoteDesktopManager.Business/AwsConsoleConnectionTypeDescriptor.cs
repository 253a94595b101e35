namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// AWS Console entries. Opening one hands it to its session application, which the host has.
    /// </summary>
    public class AwsConsoleConnectionTypeDescriptor : ConnectionTypeDescriptor
    {
        public override ConnectionType ConnectionType => ConnectionType.AwsConsole;
        public override string Name => "AWS Console";
        public override bool SupportEmbedded => true;
        public override bool SupportCredentialRepository => true;
        public override bool SupportPing => false;

        public override int GetDefaultPort(Connection connection)
        {
            return 443;
        }
    }
}

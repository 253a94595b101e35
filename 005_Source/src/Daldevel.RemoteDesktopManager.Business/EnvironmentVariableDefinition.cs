namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// An environment variable offered in variable pickers.
    /// </summary>
    public class EnvironmentVariableDefinition
    {
        public string Name { get; set; }

        public string Value { get; set; }
    }
}

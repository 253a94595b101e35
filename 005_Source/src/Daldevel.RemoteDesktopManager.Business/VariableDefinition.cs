namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// A variable offered in variable pickers.
    /// </summary>
    public class VariableDefinition
    {
        public string Description { get; set; }

        public string Name { get; set; }
    }
}

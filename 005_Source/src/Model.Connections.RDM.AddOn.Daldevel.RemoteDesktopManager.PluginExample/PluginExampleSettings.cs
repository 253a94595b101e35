namespace Model.Connections.RDM.AddOn.Daldevel.RemoteDesktopManager.PluginExample
{
    /// <summary>
    /// The plug-in example add-on as the support tables know it: its entries have the add-on's class name as sub type
    /// (<see cref="CLASS_NAME"/>, quoted).
    /// </summary>
    public class PluginExampleSettings
    {
        public static PluginExampleSettings Instance { get; } = new PluginExampleSettings();

        public string CLASS_NAME => "\"PluginExample\"";
    }
}

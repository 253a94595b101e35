namespace Model.Connections.RDM.AddOn.Daldevel.RemoteDesktopManager.AtlassianBamboo
{
    /// <summary>
    /// The Atlassian Bamboo add-on as the support tables know it: its entries have the add-on's class name as sub type
    /// (<see cref="CLASS_NAME"/>, quoted).
    /// </summary>
    public class BambooSettings
    {
        public static BambooSettings Instance { get; } = new BambooSettings();

        public string CLASS_NAME => "\"AtlassianBamboo\"";
    }
}

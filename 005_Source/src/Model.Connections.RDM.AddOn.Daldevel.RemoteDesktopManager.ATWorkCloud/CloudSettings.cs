namespace Model.Connections.RDM.AddOn.Daldevel.RemoteDesktopManager.ATWorkCloud
{
    /// <summary>
    /// The @Work Cloud add-on as the support tables know it: its entries have the add-on's class name as sub type
    /// (<see cref="CLASS_NAME"/>, quoted).
    /// </summary>
    public class CloudSettings
    {
        public static CloudSettings Instance { get; } = new CloudSettings();

        public string CLASS_NAME => "\"ATWorkCloud\"";
    }
}

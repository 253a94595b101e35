namespace Daldevel.RemoteDesktopManager.Business.Entities
{
    /// <summary>
    /// What the save of the item did.
    /// </summary>
    public partial class SaveInfoItem
    {
        public SaveMode SaveMode { get; set; }
    }
}

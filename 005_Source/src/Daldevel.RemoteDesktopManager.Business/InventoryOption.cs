namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// The inventory options; saved only when one differs from its default.
    /// </summary>
    public class InventoryOption
    {
        /// <summary>
        /// True when no option differs from its default (there is none to set here).
        /// </summary>
        public bool isEmpty()
        {
            return true;
        }
    }
}

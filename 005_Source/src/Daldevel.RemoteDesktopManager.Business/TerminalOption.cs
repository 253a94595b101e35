namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// The terminal options; saved only when one differs from its default.
    /// </summary>
    public class TerminalOption
    {
        /// <summary>
        /// True when no option differs from its default (there is none to set here).
        /// </summary>
        public bool IsEmpty()
        {
            return true;
        }
    }
}

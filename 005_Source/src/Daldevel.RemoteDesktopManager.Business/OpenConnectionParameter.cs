namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// How an entry is opened: the mode, the jump host to go through, and whether opening many asks first.
    /// </summary>
    public class OpenConnectionParameter
    {
        public OpenConnectionParameter(OpenConnectionMode mode)
        {
            this.Mode = mode;
            this.WarnOnMultipleOpen = true;
        }

        /// <summary>
        /// The entry opened through a jump host, when <see cref="Mode"/> is a jump.
        /// </summary>
        public Connection Jump { get; set; }

        public OpenConnectionMode Mode { get; set; }

        /// <summary>
        /// When true, opening more entries than the options allow asks the user first.
        /// </summary>
        public bool WarnOnMultipleOpen { get; set; }

        public OpenConnectionParameter Clone()
        {
            return (OpenConnectionParameter)this.MemberwiseClone();
        }
    }
}

using System;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// The settings of an add-on that apply to all entries, kept in the options.
    /// </summary>
    public class OptionGlobalAddOnSettings
    {
        /// <summary>
        /// For reading the options back.
        /// </summary>
        public OptionGlobalAddOnSettings()
        {
        }

        public OptionGlobalAddOnSettings(Guid addOnId, string data)
        {
            this.AddOnId = addOnId;
            this.Data = data;
        }

        public Guid AddOnId { get; set; }

        public string Data { get; set; }
    }
}

using System.Collections.Generic;
using System.Linq;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// The overrides of a list, as they are saved (serialized to XML).
    /// </summary>
    public class ConnectionOverrideSaver
    {
        public ConnectionOverrideSaver()
        {
        }

        public ConnectionOverrideSaver(List<BaseConnectionOverride> overrides)
        {
            Overrides = overrides == null ? new BaseConnectionOverride[0] : overrides.ToArray();
        }

        public BaseConnectionOverride[] Overrides { get; set; } = new BaseConnectionOverride[0];

        /// <summary>Adds the saved overrides to the list.</summary>
        public void Fill(List<BaseConnectionOverride> overrides)
        {
            overrides.AddRange((Overrides ?? new BaseConnectionOverride[0]).Where(o => o != null));
        }
    }
}

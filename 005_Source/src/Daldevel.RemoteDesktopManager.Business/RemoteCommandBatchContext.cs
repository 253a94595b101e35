using Daldevel.RemoteDesktopManager.Business.Entities;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// The remote commands sent together to the machines of several entries.
    /// </summary>
    public class RemoteCommandBatchContext
    {
        public string CommandName { get; set; }

        /// <summary>The entries the command is run for.</summary>
        public ConnectionContext[] Contexts { get; set; }

        /// <summary>The parameter of the command, the same for every entry.</summary>
        public object Parameter { get; set; }

        /// <summary>What each entry's command returned, set once the batch ran.</summary>
        public RemoteCommandBatchResult Result { get; set; }
    }
}

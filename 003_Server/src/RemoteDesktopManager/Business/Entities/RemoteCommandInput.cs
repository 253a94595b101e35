using System;

namespace Daldevel.RemoteDesktopManager.Business.Entities
{
    public class RemoteCommandInput
    {
        /// <summary>The entry whose host the command runs on.</summary>
        public Guid ConnectionID { get; set; }

        /// <summary>The parameter of the command, as JSON.</summary>
        public string Parameters { get; set; }
    }
}

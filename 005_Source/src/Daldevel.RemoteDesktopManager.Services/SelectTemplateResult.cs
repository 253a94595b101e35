using System;
using System.Windows.Forms;

namespace Daldevel.RemoteDesktopManager.Services
{
    /// <summary>
    /// Answer of IUIService.ShowSelectTemplate: OK with the chosen template(s), No for a blank entry, Cancel.
    /// </summary>
    public class SelectTemplateResult
    {
        public DialogResult Result { get; set; }

        public string TemplateId { get; set; }

        public Guid[] TemplateIds { get; set; }
    }
}

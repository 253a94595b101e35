using System;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// A report of the application and the style sheets it is written with.
    /// </summary>
    public class ReportDescriptor
    {
        /// <summary>
        /// The style element of a report (<paramref name="reportID"/>): the style sheet of that name embedded in the
        /// application; empty when there is none.
        /// </summary>
        public static string GetCssText(string cssFileName, Guid reportID)
        {
            var css = ManifestManager.GetText(cssFileName);
            return string.IsNullOrEmpty(css) ? string.Empty : "<style>" + css + "</style>";
        }
    }
}

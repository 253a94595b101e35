/*
 * Supplies manifest text through the service interface by passing a name, and optionally an
 * Encoding, to ManifestManager.GetText. The four style and template properties each return a fixed
 * string equal to their own property name.
 */
using Daldevel.RemoteDesktopManager.Managers;
using System.Text;

namespace Daldevel.RemoteDesktopManager.Services
{
    public class ManifestService : IManifestService
    {
        public string DiffPlexHtml => "DiffPlexHtml";

        public string EntryInformationReportHtmlStyle => "EntryInformationReportHtmlStyle";

        public string ExportHtmlStyle => "ExportHtmlStyle";

        public string MyDataSourceInformationHtmlStyle => "MyDataSourceInformationHtmlStyle";

        public string ServiceName => "Manifest";

        public string GetText(string manifestName)
        {
            return ManifestManager.GetText(manifestName);
        }

        public string GetText(string manifestName, Encoding encoding)
        {
            return ManifestManager.GetText(manifestName, encoding);
        }
    }
}

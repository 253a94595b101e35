using System.IO;

namespace Daldevel.RemoteDesktopManager.Business.Importers
{
    /// <summary>
    /// Reads the connections of a Royal TS 3.x document; the format is read as RoyalTSImporter reads it.
    /// </summary>
    public static class RoyalTSV3Importer
    {
        public static Connection[] Import(string path)
        {
            return ImportFromFileContent(RoyalTSImporter.ReadText(File.ReadAllBytes(path)));
        }

        public static Connection[] ImportFromFileContent(string content)
        {
            return RoyalTSImporter.ImportFromFileContent(content);
        }
    }
}

namespace Daldevel.RemoteDesktopManager.Properties
{
    public static class Constants
    {
        public const string CommaCharacter = ",";

        public const string ConnectionsFileName = "Connections.xml";

        // First database version holding the repositories in their own table.
        public const int DatabaseVersionTransitionRepositoryTable = 1700;

        public const char QuoteChar = '"';

        // Royal TS documents (versions 1, 2 and 3)
        public const string SourceFileExtensionRTS9 = ".rts";

        public const string SourceFileExtensionRTS10 = ".rtsx";

        public const string SourceFileExtensionRTS11 = ".rtsz";

        // File names that FileManager resolves to a full path
        public const string XmlOneDrive = "OneDrive";

        public const string XmlWebFull = "http";
    }
}

namespace Daldevel.RemoteDesktopManager.Properties
{
    public static class SvgNames
    {
        public const string Cloud = "Cloud";
        public const string DOD = "DOD";
        public const string DPS = "DPS";
        public const string DropBox = "DropBox";
        public const string MySQL = "MySQL";
        public const string OpenWeb = "OpenWeb";
        public const string S3 = "S3";
        public const string SFtp = "SFtp";
        public const string SQLServer = "SQLServer";
        public const string SQLite = "SQLite";
        public const string Skype = "Skype";
        public const string WebDav = "WebDav";
        public const string XML = "XML";
    }
}

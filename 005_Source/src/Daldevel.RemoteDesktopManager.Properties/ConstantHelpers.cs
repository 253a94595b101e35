namespace Daldevel.RemoteDesktopManager.Properties
{
    public static class ConstantHelpers
    {
        public static class Database
        {
            public const string AND = "AND";

            // Separator and assignment of the connection string pairs
            public const string DELIMITER = ";";

            public const string EQUAL = "=";

            // Parameters of the repository filter of the entries moved to another repository
            public const string DEFAULT_REPOSITORY_ID = "@MOVEDDEFAULTREPOSITORYID";

            public const string GLOBAL_REPOSITORY_ID = "@MOVEDGLOBALREPOSITORYID";

            public const string KEY_REPOSITORY_ID = "@MOVEDREPOSITORYID";
        }
    }
}

using System;
using System.Collections.Generic;

/// <summary>
/// String constants of the obfuscated parts of the code: <c>global::k.a(id)</c> gives the string of an id.
/// Each id stands for one value, and no two ids hold the same value. The SQL is for SQL Server ("dbo." tables).
/// </summary>
public static class k
{
    private static readonly Dictionary<int, string> Strings = new Dictionary<int, string>
    {
        // SQL Server connection string keys and formats
        { 1479, "Data Source" },
        { 58041, "Initial Catalog" },
        { 58697, "Connect Timeout" },
        { 58713, "Integrated Security" },
        { 57580, "{0}={1};" },
        { 58722, "Data Source={0};Initial Catalog={1};Connect Timeout={2};Integrated Security=SSPI;User ID={3}" },
        { 15036, "\\" },                               // server\instance
        { 48665, "********" },                         // hidden password
        { 81048, "tcp:" },                             // Azure SQL server prefix
        { 81043, ".database.windows.net" },            // Azure SQL server suffix
        { 81069, "SQLServerConnectionDataSource" },    // key of the saved password and connection string
        { 58672, "dbo." },                             // SQLTablePrefix
        { 58827, "(RepositoryID = @REPOSITORYID OR RepositoryID = @GLOBALREPOSITORYID OR (RepositoryID IS NULL AND @REPOSITORYID = @DEFAULTREPOSITORYID))" },  // rows of the current repository
        { 58013, "SELECT 1" },
        { 58820, "Connection attempt {0} of {1}" },
        { 79135, "Transient SQL Server error {0}, the connection is retried" },

        // Column names
        { 1986, "ID" },
        { 2096, "CreationDate" },
        { 2104, "Encrypt" },
        { 2110, "Value" },
        { 2188, "ModifiedLoggedUserName" },
        { 2197, "ModifiedUserName" },
        { 2243, "CreatedByLoggedUserName" },
        { 2283, "CreatedByUserName" },
        { 2297, "ModifiedDate" },
        { 8642, "Name" },

        // Index rebuild: the first entry updates the statistics, the query lists (name, command) of every index
        { 51163, "Statistics" },
        { 51177, "EXEC sp_updatestats" },
        { 51188, "SELECT s.name + '.' + t.name + '.' + i.name, 'ALTER INDEX [' + i.name + '] ON [' + s.name + '].[' + t.name + '] REBUILD' "
            + "FROM sys.indexes i INNER JOIN sys.tables t ON t.object_id = i.object_id INNER JOIN sys.schemas s ON s.schema_id = t.schema_id "
            + "WHERE i.name IS NOT NULL AND i.is_disabled = 0 ORDER BY 1" },

        // Database validation: (table name, row count)
        { 80637, "SELECT t.name, CAST(SUM(p.rows) AS int) FROM sys.tables t "
            + "INNER JOIN sys.partitions p ON p.object_id = t.object_id AND p.index_id IN (0, 1) GROUP BY t.name ORDER BY t.name" },

        // Schema: quoted table names, then the schema XML of those tables ({0})
        { 58432, "SELECT '''' + REPLACE(t.name, '''', '''''') + '''' FROM sys.tables t ORDER BY t.name" },
        { 59174, "SELECT @RDMVersion AS RDMVersion, DB_NAME() AS DatabaseName, (SELECT TOP (1) DatabaseVersion FROM dbo.DatabaseInfo) AS DatabaseVersion, "
            + "(SELECT t.TABLE_SCHEMA AS '@Schema', t.TABLE_NAME AS '@Name', "
            + "(SELECT c.COLUMN_NAME AS Name, c.DATA_TYPE AS Type, c.IS_NULLABLE AS Nullable, c.CHARACTER_MAXIMUM_LENGTH AS Length, c.COLUMN_DEFAULT AS [Default] "
            + "FROM INFORMATION_SCHEMA.COLUMNS c WHERE c.TABLE_SCHEMA = t.TABLE_SCHEMA AND c.TABLE_NAME = t.TABLE_NAME ORDER BY c.ORDINAL_POSITION "
            + "FOR XML PATH('Column'), TYPE) AS Columns "
            + "FROM INFORMATION_SCHEMA.TABLES t WHERE t.TABLE_TYPE = 'BASE TABLE' AND t.TABLE_NAME IN ({0}) ORDER BY t.TABLE_NAME "
            + "FOR XML PATH('Table'), TYPE) AS Tables FOR XML PATH('Schema')" },

        // Diagram procedures that a schema comparison ignores
        { 81735, "ProcedureName" },
        { 81746, "sp_alterdiagram" },
        { 81753, "sp_creatediagram" },
        { 81765, "sp_dropdiagram" },
        { 81771, "sp_renamediagram" },

        // Before an upgrade: the legacy text columns become nvarchar(max), keeping their default
        { 81760, "SELECT c.TABLE_NAME AS TableName, c.COLUMN_NAME AS ColumnName, c.COLUMN_DEFAULT AS ColumnDefault "
            + "FROM INFORMATION_SCHEMA.COLUMNS c INNER JOIN INFORMATION_SCHEMA.TABLES t ON t.TABLE_SCHEMA = c.TABLE_SCHEMA AND t.TABLE_NAME = c.TABLE_NAME "
            + "WHERE c.TABLE_SCHEMA = 'dbo' AND t.TABLE_TYPE = 'BASE TABLE' AND c.DATA_TYPE IN ('text', 'ntext')" },
        { 78468, "TableName" },
        { 44981, "ColumnName" },
        { 44865, "ColumnDefault" },
        { 45754, "'" },
        { 78512, "''" },
        { 78488, "DECLARE @Sql nvarchar(max) = N'ALTER TABLE dbo.' + QUOTENAME(N'{0}') + N' ALTER COLUMN ' + QUOTENAME(N'{1}') + N' nvarchar(max) NULL'; "
            + "EXEC (@Sql);" },
        { 79181, "DECLARE @ConstraintName sysname, @Definition nvarchar(max), @Sql nvarchar(max); "
            + "SELECT @ConstraintName = d.name, @Definition = d.definition FROM sys.default_constraints d "
            + "INNER JOIN sys.columns c ON c.object_id = d.parent_object_id AND c.column_id = d.parent_column_id "
            + "WHERE d.parent_object_id = OBJECT_ID(N'dbo.' + QUOTENAME(N'{0}')) AND c.name = N'{1}'; "
            + "IF @ConstraintName IS NOT NULL BEGIN SET @Sql = N'ALTER TABLE dbo.' + QUOTENAME(N'{0}') + N' DROP CONSTRAINT ' + QUOTENAME(@ConstraintName); EXEC (@Sql); END; "
            + "SET @Sql = N'ALTER TABLE dbo.' + QUOTENAME(N'{0}') + N' ALTER COLUMN ' + QUOTENAME(N'{1}') + N' nvarchar(max) NULL'; EXEC (@Sql); "
            + "IF @ConstraintName IS NOT NULL BEGIN SET @Sql = N'ALTER TABLE dbo.' + QUOTENAME(N'{0}') + N' ADD CONSTRAINT ' + QUOTENAME(@ConstraintName) "
            + "+ N' DEFAULT ' + @Definition + N' FOR ' + QUOTENAME(N'{1}'); EXEC (@Sql); END;" },

        // Re-encryption of the attachments
        { 80764, "SELECT xID AS ID, Data FROM dbo.ATTACHMENT WHERE Data IS NOT NULL" },
        { 76268, "Data" },
        { 76197, "@Data{0}" },
        { 76211, "@ID{0}" },
        { 75852, "UPDATE dbo.ATTACHMENT SET Data = @Data{0} WHERE xID = @ID{0};" },

        // Re-encryption of the RDMO tokens
        { 80854, "SELECT TokenID, CreationDate, TokenInfo FROM dbo.RDMOToken" },
        { 75823, "TokenID" },
        { 75814, "TokenInfo" },
        { 75836, "Unable to read the token information for Id : " },
        { 76574, "@TokenInfo{0}" },
        { 76559, "@CreationDate{0}" },
        { 76560, "@TokenID{0}" },
        { 76025, "UPDATE dbo.RDMOToken SET TokenInfo = @TokenInfo{0}, CreationDate = @CreationDate{0} WHERE TokenID = @TokenID{0};" },

        // Re-encryption of the PAM passwords
        { 79142, "SELECT CASE WHEN OBJECT_ID('dbo.PamConnection', 'U') IS NULL THEN 0 ELSE 1 END" },
        { 79042, "SELECT ID, Password, UserName FROM dbo.PamConnection" },
        { 79833, "SELECT CASE WHEN OBJECT_ID('dbo.PamPassword', 'U') IS NULL THEN 0 ELSE 1 END" },
        { 79600, "SELECT ID, Password FROM dbo.PamPassword" },
        { 76579, "Password" },
        { 76593, "UserName" },
        { 76739, "@Password{0}" },
        { 76446, "@UserName{0}" },
        { 76781, "UPDATE dbo.PamConnection SET Password = @Password{0}, UserName = @UserName{0} WHERE ID = @ID{0};" },
        { 76460, "UPDATE dbo.PamPassword SET Password = @Password{0} WHERE ID = @ID{0};" },

        // RDMS web API client and handbook
        { 11264, "RDMSWebApiClient" },                 // profiling key
        { 11289, "{0}.{1}" },                          // key.method
        { 11303, ".Retry" },
        { 11281, "SessionExpired" },                   // error message of a session to open again
        { 82246, "{0}: no result was returned by the server." },
        { 82282, "Unable to save the handbook page." },
        { 82297, "3.0" },                              // server version of the handbook
        { 82289, "7.0" },                              // server version of the handbook search

        // Service names
        { 10297, "PrivateConnectionService" },
        { 10378, "RDMOService" },
        { 10386, "RegistrationService" },
        { 10398, "RDMSService" },
        { 10430, "RemoteCommandService" },
        { 10463, "PrivateKeyService" },
        { 10477, "QuickConnectService" },
        { 10489, "ProfileService" },
        { 11015, "SecurityGroupService" },
        { 11026, "SecurityProviderService" },
        { 11066, "SecurityRoleService" },
        { 11081, "ReportService" },
        { 11099, "RepositoryService" },
        { 11113, "RoleService" },
        { 11133, "RootConnectionService" },

        // Option defaults
        { 10350, "localhost" },                        // DefaultCertificateCommonName
        { 11719, "RDP" },                              // QuickConnectType
        { 14808, "en-US" },                            // CurrentLanguage
        { 59393, "Quick connect - " },                 // QuickConnectPrefix
        { 59401, " - Copy" },                          // DuplicateEntrySuffix
        { 59408, "https://cloud.example" },            // RDMOUrl
        { 59472, "SafeApplicationPasswordCheck" }      // value encrypted with the application password
    };

    public static string a(int id)
    {
        string value;

        if (!Strings.TryGetValue(id, out value))
        {
            throw new ArgumentOutOfRangeException(nameof(id), id, "Unknown string constant.");
        }

        return value;
    }
}

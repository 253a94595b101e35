namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    /// <summary>
    /// The statements that delete a user from the security tables (the user's ID is the parameter), shared by the
    /// database data sources that keep their users in these tables.
    /// </summary>
    public partial class SQLiteSecuritySubDataSource
    {
        /// <summary>
        /// Deletes the account of the user (<c>@UserID</c>).
        /// </summary>
        public static string DeleteUserAccountSQLClause => "DELETE FROM UserAccount WHERE ID = @UserID";

        /// <summary>
        /// Deletes what is kept for the user apart from the account: the roaming settings (<c>@UserID</c>).
        /// </summary>
        public static string DeleteUserTemplateSQLClause => "DELETE FROM UserRoamingSetting WHERE SettingGuid = @UserID";

        /// <summary>
        /// Deletes the security entry of the user (<c>@ID</c>).
        /// </summary>
        public static string DeleteUserEntrySQLClause => "DELETE FROM UserSecurity WHERE ID = @ID";
    }
}

namespace Daldevel.RemoteDesktopManager.Business
{
    public static class Resources
    {
        public static string UserCancelConnectionException_CanPromptFromCurrentThread
        {
            get { return "The credentials can't be prompted from the current thread."; }
        }

        public static string IdentityModel_OidConfigurationError
        {
            get { return "Unable to load the OpenID configuration of the identity server."; }
        }

        #region OpenID Connect names

        public static string ClientId
        {
            get { return "client_id"; }
        }

        public static string CodeChallenge
        {
            get { return "code_challenge"; }
        }

        public static string CodeChallengeMethod
        {
            get { return "code_challenge_method"; }
        }

        public static string HostName
        {
            get { return "hostname"; }
        }

        public static string LoginHint
        {
            get { return "login_hint"; }
        }

        public static string Nonce
        {
            get { return "nonce"; }
        }

        public static string None
        {
            get { return "none"; }
        }

        public static string Prompt
        {
            get { return "prompt"; }
        }

        public static string RedirectUri
        {
            get { return "redirect_uri"; }
        }

        public static string ResponseType
        {
            get { return "response_type"; }
        }

        public static string ResponseTypeCode
        {
            get { return "code"; }
        }

        public static string S256
        {
            get { return "S256"; }
        }

        public static string Scope
        {
            get { return "scope"; }
        }

        public static string SerialNumber
        {
            get { return "serial_number"; }
        }

        public static string State
        {
            get { return "state"; }
        }

        public static string UserName
        {
            get { return "username"; }
        }

        #endregion

        /// <summary>
        /// SQL of the database security: {0} is the table prefix, parameters are named "@Name". The columns that an older
        /// database may lack are set by the update that follows an insert, from the "SQLInsert..." and "SQLValues..." items.
        /// </summary>
        public static class Constants
        {
            // Columns of a user: UserSecurity (s), UserAccount (a) and UserProfile (p)
            private const string UserColumns = "s.ID, s.Name, s.UserType, s.IsAdministrator, s.IsEnabled, s.CanAdd, s.CanDelete, s.CanEdit, s.CustomSecurity, s.ServerUserType, s.HasAccessRDM, s.HasAccessPVM, s.HasAccessWeb, s.HasAccessWebLogin, s.HasAccessLauncher, s.UPN, s.LoginEmail, s.Repositories, s.Licenses, s.UserLicenceType, s.IsLocked, a.FullName, a.IsTemplate, a.Email, a.MetaData, a.Data, a.UserMustChangePasswordAtNextLogon, a.ConnectionOverrides, p.ID AS UserProfileID, p.UserID, p.FirstName, p.LastName, p.CompanyName, p.Phone, p.Fax, p.State, p.Address, p.CountryCode, p.CountryName, p.GravatarEmail, p.Culture, p.Workphone, p.CellPhone, p.JobTitle, p.Department";

            public const string ParameterAddress = "@Address";
            public const string ParameterCanAdd = "@CanAdd";
            public const string ParameterCanDelete = "@CanDelete";
            public const string ParameterCanEdit = "@CanEdit";
            public const string ParameterCellPhone = "@CellPhone";
            public const string ParameterCompanyName = "@CompanyName";
            public const string ParameterCountryCode = "@CountryCode";
            public const string ParameterCountryName = "@CountryName";
            public const string ParameterCreated = "@Created";
            public const string ParameterCreatedId = "@CreatedId";
            public const string ParameterCreatedLoggedUserName = "@CreatedLoggedUserName";
            public const string ParameterCreatedWindowsUserName = "@CreatedWindowsUserName";
            public const string ParameterCulture = "@Culture";
            public const string ParameterDataCustomSecurity = "@DataCustomSecurity";
            public const string ParameterDataRepositorySettings = "@DataRepositorySettings";
            public const string ParameterDataUser = "@DataUser";
            public const string ParameterDepartment = "@Department";
            public const string ParameterDescription = "@Description";
            public const string ParameterEmail = "@Email";
            public const string ParameterFax = "@Fax";
            public const string ParameterFirstName = "@FirstName";
            public const string ParameterFullName = "@FullName";
            public const string ParameterGravatarEmail = "@GravatarEmail";
            public const string ParameterGroupInfoId = "@GroupInfoId";
            public const string ParameterHasAccessLauncher = "@HasAccessLauncher";
            public const string ParameterHasAccessPVM = "@HasAccessPVM";
            public const string ParameterHasAccessRDM = "@HasAccessRDM";
            public const string ParameterHasAccessWeb = "@HasAccessWeb";
            public const string ParameterHasAccessWebLogin = "@HasAccessWebLogin";
            public const string ParameterId = "@Id";
            public const string ParameterImage = "@Image";
            public const string ParameterImageName = "@ImageName";
            public const string ParameterIsAdmin = "@IsAdmin";
            public const string ParameterIsAllowedOffline = "@IsAllowedOffline";
            public const string ParameterIsEnabled = "@IsEnabled";
            public const string ParameterIsTemplate = "@IsTemplate";
            public const string ParameterJobTitle = "@JobTitle";
            public const string ParameterLastName = "@LastName";
            public const string ParameterLicenceType = "@LicenceType";
            public const string ParameterLicenses = "@Licenses";
            public const string ParameterLoggedUserName = "@LoggedUserName";
            public const string ParameterLoginEmail = "@LoginEmail";
            public const string ParameterMetaData = "@MetaData";
            public const string ParameterModified = "@Modified";
            public const string ParameterModifiedLoggedUserName = "@ModifiedLoggedUserName";
            public const string ParameterName = "@Name";
            public const string ParameterNewRepositoryId = "@NewRepositoryId";
            public const string ParameterOriginalName = "@OriginalName";
            public const string ParameterPhone = "@Phone";
            public const string ParameterPrivateConnectionCacheId = "@PrivateConnectionCacheId";
            public const string ParameterPrivateConnections = "@PrivateConnections";
            public const string ParameterRepositories = "@Repositories";
            public const string ParameterRepositoryId = "@RepositoryId";
            public const string ParameterRoleId = "@RoleId";
            public const string ParameterServerUserType = "@ServerUserType";
            public const string ParameterState = "@State";
            public const string ParameterUPN = "@UPN";
            public const string ParameterUpdatedId = "@UpdatedId";
            public const string ParameterUserAccountId = "@UserAccountId";
            public const string ParameterUserId = "@UserId";
            public const string ParameterUserLicenceType = "@UserLicenceType";
            public const string ParameterUserMustChangePasswordAtNextLogon = "@UserMustChangePasswordAtNextLogon";
            public const string ParameterUserName = "@UserName";
            public const string ParameterUserSecurityId = "@UserSecurityId";
            public const string ParameterUserType = "@UserType";
            public const string ParameterWindowsUserName = "@WindowsUserName";
            public const string ParameterWorkphone = "@Workphone";

            public const string FailedCommandIndent = "    ";
            public const string IndexLoginEmail = "IX_UserSecurity_LoginEmail";
            public const string LogMultipleUsersFound = "Multiple users were found for {0}, {1} is used:{2}";
            public const string LogUserNotFound = "The user {0} was not found.";
            public const int MaxLengthJobTitle = 100;
            public const int MaxLengthLongText = 255;
            public const int MaxLengthShortText = 50;
            public const string MySQLPrivilegeErrorPart1 = "command denied to user";
            public const string MySQLPrivilegeErrorPart2 = "for table";
            public const int SQLErrorNumberDuplicateKey = 2601;

            public const string GetUserCount = "select count(*) from {0}UserSecurity where UserType = 0";

            public const string SQLAddRepository = "insert into {0}ConnectionRepository (ID, Name, Description, Image, ImageName, IsAllowedOffline, RepositorySettings, CreationDate, ModifiedDate, ModifiedLoggedUserName, ModifiedUserName) "
                + "values (@Id, @Name, @Description, @Image, @ImageName, @IsAllowedOffline, @DataRepositorySettings, @Created, @Modified, @ModifiedLoggedUserName, @LoggedUserName)";

            public const string SQLAddUserGroupInfo = "insert into {0}GroupInfo (ID, Name, Description, CreationDate, CreationLoggedUserName, CreationUserName, MetaData) "
                + "values (@Id, @Name, @Description, @Created, @CreatedLoggedUserName, @CreatedWindowsUserName, @MetaData)";

            public const string SQLAddUserGroupInfo_Old = "insert into {0}UserGroupInfo (ID, UserInfoID, GroupInfoID, CreationDate) values (@Id, @UserId, @GroupInfoId, @Created)";

            public const string SQLCheckExistsGroupInfo = "select ID from {0}GroupInfo where ID = @Id";

            public const string SQLCheckIfUserAccountExists = "select ID from {0}UserAccount where ID = @Id";

            public const string SQLCheckIfUserProfileExists = "select ID from {0}UserProfile where ID = @Id";

            public const string SQLCheckIfUserSecurityExists = "select ID from {0}UserSecurity where ID = @Id";

            public const string SQLCheckUserCustomRole = "select RoleID from {0}GroupRole where UserID = @UserAccountId and RoleID = @RoleId";

            public const string SQLCleanUserCustomRoles = "delete from {0}GroupRole where UserID = @UserAccountId and IsDeleted = 1";

            public const string SQLDeleteUserCustomRoles = "update {0}GroupRole set IsDeleted = 1 where UserID = @UserAccountId";

            public const string SQLDeleteUserGroupInfos = "delete from {0}UserGroupInfo where UserInfoID = @UserId";

            public const string SQLFilterOutLicenseAssignedUserOrUnbound = " and (s.Licenses is null or s.Licenses = '')";

            public const string SQLFilterOutPmUserAccount = " and s.ID = @UserSecurityId";

            public const string SQLGetConnectionIndexInRepository = "select ID from {0}MainConnectionTable where RepositoryID = @RepositoryId";

            public const string SQLGetLockedUser = "select Name from {0}UserSecurity where IsLocked = 1 order by Name";

            public const string SQLGetPrivateConnectionCacheId = "select PrivateConnectionCacheID from {0}UserAccount where ID = @Id";

            public const string SQLGetPrivateConnections = "select PrivateConnections from {0}UserAccount where ID = @Id";

            public const string SQLGetRepository = "select ID from {0}ConnectionRepository where ID = @Id";

            public const string SQLGetSecurityKeyInfoFromUserAccount = "select SecurityKeyInfo from {0}UserAccount where ID = @Id";

            public const string SQLGetUser = "select " + UserColumns + " from {0}UserSecurity s left join {0}UserAccount a on a.ID = s.ID left join {0}UserProfile p on p.UserID = s.ID "
                + "where s.UserType = 0 and (s.Name = @Name or s.Name = @UserName)";

            public const string SQLGetUserGroupInfos = "select ID, Name, Description, MetaData, CreationDate, ModifiedDate, ModifiedUserName, ModifiedLoggedUserName from {0}GroupInfo order by Name";

            public const string SQLGetUserGroupInfosByUserId = "select g.ID, g.Name, g.Description, g.MetaData, g.CreationDate, g.ModifiedDate, g.ModifiedUserName, g.ModifiedLoggedUserName "
                + "from {0}GroupInfo g inner join {0}UserGroupInfo u on u.GroupInfoID = g.ID where u.UserInfoID = @UserId order by g.Name";

            public const string SQLGetUserInfo_CoreModel = " and a.ID is not null{0}";

            public const string SQLGetUserInfo_None = "";

            public const string SQLGetUserInfo_PMOnly = "select " + UserColumns + " from {2}UserSecurity s left join {2}UserAccount a on a.ID = s.ID left join {2}UserProfile p on p.UserID = s.ID "
                + "where s.UserType = @UserType{0}{1} order by s.Name";

            public const string SQLInsertIntoUserAccount = "insert into {0}UserAccount (ID, FullName, IsTemplate, Email, MetaData, Data, CreationDate, CreationUserName, CreationLoggedUserName, ModifiedDate, ModifiedUserName, ModifiedLoggedUserName, UserMustChangePasswordAtNextLogon) "
                + "values (@Id, @FullName, @IsTemplate, @Email, @MetaData, @DataUser, @Created, @CreatedWindowsUserName, @CreatedLoggedUserName, @Modified, @WindowsUserName, @LoggedUserName, @UserMustChangePasswordAtNextLogon)";

            public const string SQLInsertIntoUserAccount_Old = "insert into {0}UserAccount (ID, FullName, IsTemplate, Email, MetaData, Data, CreationDate, CreationUserName, CreationLoggedUserName, ModifiedDate, ModifiedUserName, ModifiedLoggedUserName) "
                + "values (@Id, @FullName, @IsTemplate, @Email, @MetaData, @DataUser, @Created, @CreatedWindowsUserName, @CreatedLoggedUserName, @Modified, @WindowsUserName, @LoggedUserName)";

            public const string SQLInsertIntoUserProfile = "insert into {0}UserProfile (ID, UserID, Name, FirstName, LastName, CompanyName, Phone, Fax, State, Address, CountryCode, CountryName, GravatarEmail, CreationDate, Culture{2}) "
                + "values (@Id, @UserAccountId, @Name, @FirstName, @LastName, @CompanyName, @Phone, @Fax, @State, @Address, @CountryCode, @CountryName, @GravatarEmail, @Created, @Culture); "
                + "update {0}UserProfile set Culture = @Culture{1} where ID = @Id";

            public const string SQLInsertLicenses = ",Licenses = @Licenses";

            public const string SQLInsertLoginEmail = ",LoginEmail = @LoginEmail";

            public const string SQLInsertRepositories = ",Repositories = @Repositories";

            public const string SQLInsertUserCustomRole = "insert into {0}GroupRole (UserID, RoleID, IsDeleted) values (@UserAccountId, @RoleId, 0)";

            public const string SQLInsertUserLicenceType = ",UserLicenceType = @UserLicenceType";

            public const string SQLInsertUserProfileColumns = "";

            public const string SQLInsertUserSecurity = "insert into {0}UserSecurity (ID, Name, UserType, IsAdministrator, IsEnabled, CanAdd, CanDelete, CanEdit, CustomSecurity, ModifiedUserName, ModifiedLoggedUserName, ModifiedDate, "
                + "CreationUserName, CreationLoggedUserName, CreationDate, ServerUserType, HasAccessRDM, HasAccessPVM, HasAccessWeb, HasAccessWebLogin, HasAccessLauncher, UPN) "
                + "values (@Id, @Name, @UserType, @IsAdmin, @IsEnabled, @CanAdd, @CanDelete, @CanEdit, @DataCustomSecurity, @WindowsUserName, @LoggedUserName, @Modified, "
                + "@CreatedWindowsUserName, @CreatedLoggedUserName, @Created, @ServerUserType, @HasAccessRDM, @HasAccessPVM, @HasAccessWeb, @HasAccessWebLogin, @HasAccessLauncher, @UPN{2}); "
                + "update {0}UserSecurity set UPN = @UPN{1} where ID = @Id";

            public const string SQLIsDuplicateGroupInfo = "select ID from {0}GroupInfo where Name = @Name and ID <> @Id";

            public const string SQLIsDuplicateRepository = "select ID from {0}ConnectionRepository where Name = @Name and ID <> @Id";

            public const string SQLIsDuplicateSecurity = "select ID from {0}UserSecurity where ID = @Id and UserType = 1";

            public const string SQLIsLoginEmailAlreadyInUse = "select ID from {0}UserSecurity where LoginEmail = @LoginEmail and ID <> @Id";

            public const string SQLSavePrivateConnections = "update {0}UserAccount set PrivateConnections = @PrivateConnections, PrivateConnectionCacheID = @PrivateConnectionCacheId where ID = @Id";

            public const string SQLSaveUserInfo = "update {0}UserAccount set Data = @DataUser where ID = @Id";

            public const string SQLSaveUserRepositoryInfo = "update {0}UserSecurity set Repositories = @Repositories, ModifiedDate = @Modified, ModifiedUserName = @WindowsUserName, ModifiedLoggedUserName = @LoggedUserName where ID = @Id";

            public const string SQLSaveUserSerials = "update {0}UserSecurity set Licenses = @Licenses, ModifiedDate = @Modified, ModifiedUserName = @WindowsUserName, ModifiedLoggedUserName = @LoggedUserName where ID = @Id";

            public const string SQLUpdateLicenses = ",Licenses = @Licenses";

            public const string SQLUpdateLoginEmail = ",LoginEmail = @LoginEmail";

            public const string SQLUpdateRepositories = ",Repositories = @Repositories";

            public const string SQLUpdateRepository = "update {0}ConnectionRepository set Name = @Name, Description = @Description, Image = @Image, ImageName = @ImageName, IsAllowedOffline = @IsAllowedOffline, "
                + "RepositorySettings = @DataRepositorySettings, ModifiedDate = @Modified, ModifiedUserName = @WindowsUserName, ModifiedLoggedUserName = @LoggedUserName where ID = @Id";

            public const string SQLUpdateRoleName = ",Name = @Name";

            public const string SQLUpdateUserAccount = "update {0}UserAccount set FullName = @FullName, IsTemplate = @IsTemplate, Email = @Email, MetaData = @MetaData, Data = @DataUser, ModifiedDate = @Modified, "
                + "ModifiedUserName = @WindowsUserName, ModifiedLoggedUserName = @LoggedUserName, UserMustChangePasswordAtNextLogon = @UserMustChangePasswordAtNextLogon where ID = @Id";

            public const string SQLUpdateUserAccount_Old = "update {0}UserAccount set FullName = @FullName, IsTemplate = @IsTemplate, Email = @Email, MetaData = @MetaData, Data = @DataUser, ModifiedDate = @Modified, "
                + "ModifiedUserName = @WindowsUserName, ModifiedLoggedUserName = @LoggedUserName where ID = @Id";

            public const string SQLUpdateUserCustomRole = "update {0}GroupRole set IsDeleted = 0 where UserID = @UserAccountId and RoleID = @RoleId";

            public const string SQLUpdateUserGroupInfo_NAD = "update {0}GroupInfo set Name = @Name, Description = @Description where Name = @OriginalName";

            public const string SQLUpdateUserGroupInfo_Old = "update {0}GroupInfo set Name = @Name, Description = @Description, ModifiedDate = @Modified, ModifiedUserName = @WindowsUserName, "
                + "ModifiedLoggedUserName = @LoggedUserName, MetaData = @MetaData where ID = @Id";

            public const string SQLUpdateUserLicenceType = ",UserLicenceType = @LicenceType";

            public const string SQLUpdateUserProfile = "update {0}UserProfile set FirstName = @FirstName, LastName = @LastName, CompanyName = @CompanyName, Phone = @Phone, Fax = @Fax, State = @State, "
                + "Address = @Address, CountryCode = @CountryCode, CountryName = @CountryName, GravatarEmail = @GravatarEmail, Culture = @Culture{1} where ID = @Id";

            public const string SQLUpdateUserProfileAuthenticationType = ",ServerUserType = @ServerUserType";

            public const string SQLUpdateUserSecurity = "update {0}UserSecurity set IsAdministrator = @IsAdmin, CanAdd = @CanAdd, CanDelete = @CanDelete, CanEdit = @CanEdit, IsEnabled = @IsEnabled, "
                + "CustomSecurity = @DataCustomSecurity, ModifiedDate = @Modified, ModifiedUserName = @WindowsUserName, ModifiedLoggedUserName = @LoggedUserName, HasAccessRDM = @HasAccessRDM, "
                + "HasAccessPVM = @HasAccessPVM, HasAccessWeb = @HasAccessWeb, HasAccessWebLogin = @HasAccessWebLogin, HasAccessLauncher = @HasAccessLauncher, UPN = @UPN{1} where ID = @Id";

            public const string SQLValuesAdd = "";

            public const string SQLValuesUserProfileJobTitle = ",JobTitle = @JobTitle,Department = @Department";

            public const string SQLValuesUserProfilePhoneNumbers = ",Workphone = @Workphone,CellPhone = @CellPhone";
        }
    }
}

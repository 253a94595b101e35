/*
 * Connects the application to a cloud vault over a REST client and turns its responses into local
 * connections and data source settings. Login tries three ways in turn: an application password,
 * then a stored refresh token, then interactive authentication. After login it keeps Client,
 * IsLogged, LoginInfo and the cache ID and version, and the other methods rely on this state.
 * HandleWebException wraps most remote calls: on HTTP 403 it drops the client, logs in again and
 * retries once. GetDataSourceSettings may preload the connection list, and the next GetConnections
 * uses that list once instead of calling the API.
 */
using RestSharp.Authenticators;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Xml.Serialization;
using Daldevel.Cloud.ApiWrapper;
using Daldevel.Cryptography;
using Daldevel.IdentityModel;
using Daldevel.RemoteDesktopManager.Business.Entities;
using static Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.RemoteDesktopManager.RDMOProxy;
using Daldevel.Utils;
using Daldevel.Protocols;
using Daldevel.RemoteDesktopManager.Business.WebAuthentication;
using IdentityModel;
using SecureString = System.Security.SecureString;
using RestSharp;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using Core.Graphics;
using TimeoutException = System.TimeoutException;

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    [XmlSerializerAssemblyAttribute("Services.XmlSerializers")]
    [Serializable]
    public partial class RDMOConnectionDataSource : BaseConnectionDataSource, ICloudDataSource
    {
        /// <summary>
        /// The Server getter falls back to this value when no server has been set, so the client
        /// base address is never built from an empty string.
        /// </summary>
        public const string DEFAULT_SERVER = "https://cloud.daldevel.net";

        /// <summary>
        /// Login appends this route to Server to form the client base address, so a Server value
        /// should not end with a slash of its own.
        /// </summary>
        private const string API_ROUTE = "/api/";
        
        #region Members
        /// <summary>
        /// These three keys are the only values GetOfflineValues writes and SetOfflineValues reads.
        /// Changing one key's text makes offline values saved earlier stop being recognised.
        /// </summary>
        private const string DATASOURCE_ALLOW_ATTACHMENTS = "DataSourceAllowAttachments";
        private const string DATASOURCE_ALLOW_LOGS = "DataSourceAllowConnectionLogs";
        private const string DATASOURCE_ALLOW_SHARING = "DataSourceAllowSharing";
        #endregion

        #region Fields
        /// <summary>
        /// Holds the last known session version. HasSecurityChanged sets it from the cache values
        /// and HasSessionChanged reads it. A null value or 32 zero bytes counts as unknown and
        /// makes HasSessionChanged fetch it again.
        /// </summary>
        private byte[] currentMaxVersion;
        /// <summary>
        /// Connections that came with the settings in GetDataSourceSettings. GetConnections uses
        /// them once and then sets this to null, so the next call goes to the API.
        /// </summary>
        private RDMOConnectionInfo[] dataSourceSettingsConnectionData;
        /// <summary>
        /// Backing field for Server. Null or empty here means the default server is used.
        /// </summary>
        private string server;

        #endregion

        #region Constructor
        public RDMOConnectionDataSource()
        {

        }

	    #endregion

	    #region Properties Override
	    /// <summary>
	    /// The three image overrides give this data source type its fixed icons and do not depend
	    /// on any instance state.
	    /// </summary>
	    public override IImage DashboardImageLarge
	    {
		    get { return ImageResources.DashboardRDMOLarge; }
	    }

	    public override IImage ImageLarge
	    {
		    get { return ImageResources.DataSourceRDMOLarge; }
	    }

	    public override IImage ImageSmall
	    {
		    get { return ImageResources.DataSourceRDMOSmall; }
	    }

	    #endregion
        
        #region Properties

        /// <summary>
        /// Not serialized. Login creates it on first use and reuses it after that.
        /// HandleWebException sets it to null after a 403 so the next Login builds a new client and
        /// authentication context.
        /// </summary>
        [XmlIgnore]
        public CloudClient Client { get; private set; }

        public override DataSourceCategory DataSourceCategory
        {
            get { return DataSourceCategory.Advanced; }
        }

        public override DataSourceCategoryDetail DataSourceCategoryDetail
        {
            get { return DataSourceCategoryDetail.Cloud; }
        }

        public string DataSourceID { get; set; }

        public DataSourceInfoEntity DataSourceInfo { get; set; }

        public string DataSourceName { get; set; }

        public override DataSourceType DataSourceType
        {
            get { return DataSourceType.DODB; }
        }

        public override DataSourceUsage DataSourceUsage
        {
            get { return DataSourceUsage.Visible; }
        }

        /// <summary>
        /// XmlSerializer leaves this element out when the value equals Basic, so a missing element
        /// in saved settings reads back as Basic.
        /// </summary>
        [DefaultValue(RDMOConnectionMode.Basic)]
        public RDMOConnectionMode ConnectionMode { get; set; }

        /// <summary>
        /// Not serialized. This is the plain-text view of SafeApplicationPassword, which is the
        /// stored form.
        /// </summary>
        [XmlIgnore]
        public string ApplicationPassword
        {
            // Stored value is empty: returns empty. Option encryption off: the stored value is
            // Base64 of the UTF-8 bytes. Encryption on: the value is decrypted with the master
            // key, but only when EncryptionInfo exists. A failed decryption is logged and returns
            // empty, and so does encryption on with no EncryptionInfo.
            get
            {
                if (string.IsNullOrEmpty(SafeApplicationPassword))
                    return string.Empty;

                string decodedPassword = string.Empty;

                if (OptionManager.Options.ApplicationPasswordEncrypt == false)
                {
                    decodedPassword = Encoding.UTF8.GetString(StringUtils.DecodeBase64(SafeApplicationPassword));
                }
                else
                {
                    if (OptionManager.Options.EncryptionInfo != null)
                    {
                        try
                        {
                            decodedPassword = SafeApplicationPassword.DecryptWithKeyAsString(AdvancedEncryptionManager.Masterkey);
                        }
                        catch (Exception e)
                        {
                            LogManager.LogDebug(e);
                        }
                    }
                }

                return decodedPassword;

            }

            // Mirrors the getter. Null or empty clears the stored value. Otherwise the value is
            // Base64 encoded or encrypted, depending on the same option. If encryption is on and
            // EncryptionInfo is missing, or encryption throws, the stored value keeps its previous
            // content.
            set
            {
                if (string.IsNullOrEmpty(value))
                {
                    SafeApplicationPassword = string.Empty;

                    return;
                }

                if (OptionManager.Options.ApplicationPasswordEncrypt == false)
                {
                    SafeApplicationPassword = StringUtils.EncodeBase64(Encoding.UTF8.GetBytes(value));
                }
                else
                {
                    if (OptionManager.Options.EncryptionInfo != null)
                    {
                        try
                        {
                            SafeApplicationPassword = value.EncryptWithKeyAsString(AdvancedEncryptionManager.Masterkey);
                        }
                        catch (Exception e)
                        {
                            LogManager.LogDebug(e);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The form that is persisted. Its meaning depends on the current encryption option, so
        /// RekeyApplicationPassword must convert it when the master key changes.
        /// </summary>
        public string SafeApplicationPassword { get; set; }

	    public override string DBID
	    {
		    get { return this.DataSourceID; }
	    }

	    public override string Description
        {
            // The third format argument is the prompt label only when AlwaysAskForPassword is set;
            // otherwise it is an empty string.
            get { return string.Format(MsgResources.TeamConnectionDataSourceDescriptionFormat, base.Description, UserName, this.AlwaysAskForPassword ? UIResources.lblPromptForPassword : string.Empty); }
        }

	    public string FileName { get; set; }

        public override bool IsAdvancedDataSource
        {
            get { return true; }
        }

        [XmlIgnore]
        public RDMOLoginEntity LoginInfo { get; set; }

        /// <summary>
        /// This cast expects the instance made by CreateAttachmentSubDataSource below. The next two
        /// properties make the same assumption for the log and security sub data sources.
        /// </summary>
        public RDMOAttachmentSubDataSource RDMOAttachment
        {
            get { return (RDMOAttachmentSubDataSource)this.Attachment; }
        }

        public RDMOLogSubDataSource RDMOLog
        {
            get { return (RDMOLogSubDataSource)this.Log; }
        }

        public RDMOSecuritySubDataSource RDMOSecurity
        {
            get { return (RDMOSecuritySubDataSource)this.Security; }
        }

	    public string Server
	    {
		    // Example: when Server was set to "" or null, this returns DEFAULT_SERVER, and Assign
		    // then copies that default value on.
		    get { return !string.IsNullOrEmpty(server) ? server : DEFAULT_SERVER; }
	    	set { server = value; }
	    }

        public RDMOSubscriptionType SubscriptionType { get; set; }

        public override bool SupportDataSourceInfoHtml
        {
            get { return true; }
        }

        public override bool SupportIntelligentCaching
        {
            get { return true; }
        }

        public override bool SupportLogOff
        {
            get { return true; }
        }

        public override bool SupportOfflineMode
        {
            get { return true; }
        }

        public override bool SupportPingOnline
        {
            get { return true; }
        }

        public override string SvgName
        {
            get { return SvgNames.Cloud; }
        }

        public override string TypeName
        {
            get { return BusinessResources.DataSourceType_DODB; }
        }

        public string UserName { get; set; }

 
        #endregion

        #region Methods

        /// <summary>
        /// Returns null for a null connection. securityProvider must not be null. Data holds the
        /// encrypted form of the whole connection, and the metadata and security group are copied
        /// next to it as separate fields.
        /// </summary>
        public static ConnectionInfoEntity ToConnectionInfoEntity(BaseConnectionDataSource dataSource, Connection connection, ISecurityProvider securityProvider)
        {
            if (connection == null)
                return null;
            
            var connInfo = new ConnectionInfoEntity { ID = connection.ID };

            var data = securityProvider.Encrypt(dataSource, connection);

            connInfo.Data = data;
            connInfo.MetaData = connection.ToMetaDataEntity();
            connInfo.SecurityGroup = connection.SecurityGroup;

            return connInfo;
        }

        public static ConnectionInfoEntity[] ToConnectionInfos(BaseConnectionDataSource dataSource, Connection[] connections, ISecurityProvider securityProvider)
        {
            // connections must not be null. A null element becomes a null entry at the same index.
            return connections.Select(connection => ToConnectionInfoEntity(dataSource, connection, securityProvider)).ToArray();
        }

        /// <summary>
        /// Never returns null: null settings give an empty entity. The full settings object is
        /// serialized into Settings, and two offline fields are also copied to the top level.
        /// </summary>
        public static DataSourceSettingsEntity ToRDMODataSourceSettings(DataSourceSettings dataSourceSettings)
        {
            var rdmDataSourceSettingsEntity = new DataSourceSettingsEntity();

            if (dataSourceSettings == null)
                return rdmDataSourceSettingsEntity;

            rdmDataSourceSettingsEntity.AllowOfflineMode = dataSourceSettings.AllowOfflineMode;
            rdmDataSourceSettingsEntity.OfflineModeExpiration = dataSourceSettings.OfflineModeExpiration;
            rdmDataSourceSettingsEntity.Settings = SerializationManager.SaveObjectToString(dataSourceSettings);

            return rdmDataSourceSettingsEntity;
        }
        
        /// <summary>
        /// Login returns at once when already logged in; otherwise it may prompt the user or throw
        /// TryGoOfflineException.
        /// </summary>
        public RDMOApplyLicenseResult ApplyLicense(string key)
        {
            Login();

            if (IsLogged == false)
            {
                return RDMOApplyLicenseResult.NotLogged;
            }
            
            // Passes the server's result through as it is.
            return this.Client.ApplyLicense(key).Data;
        }

        /// <summary>
        /// Copies from this instance onto the argument, so the argument is the target. Targets of
        /// another type get only the base copy.
        /// </summary>
        public override void Assign(BaseConnectionDataSource dataSource)
        {
            base.Assign(dataSource);

            var rdmo = dataSource as RDMOConnectionDataSource;

            if (rdmo == null)
                return;

            rdmo.DataSourceID = this.DataSourceID;
            rdmo.ConnectionMode = this.ConnectionMode;
            rdmo.UserName = this.UserName;
            rdmo.AlwaysAskForPassword = this.AlwaysAskForPassword;
            rdmo.FileName = this.FileName;
            rdmo.PromptForOfflineMode = this.PromptForOfflineMode;
            // Goes through the plain-text getter and setter, so the target re-encodes the password
            // under the current encryption options instead of copying the stored string.
            rdmo.ApplicationPassword = this.ApplicationPassword;
            rdmo.Server = this.Server;
            rdmo.SessionCachingType = this.SessionCachingType;
            rdmo.SubscriptionType = this.SubscriptionType;
            rdmo.DataSourceName = this.DataSourceName;
            rdmo.PrivateVaultConnectionType = this.PrivateVaultConnectionType;
        }
        
        /// <summary>
        /// Gives every imported connection a new Guid, so IDs in the file cannot collide with
        /// existing entries. The array is changed in place and the same array is returned.
        /// </summary>
        public override Connection[] BeforeImportFromFile(Connection[] connections)
        {
            if (connections == null)
                return null;

            for (int i = 0; i < connections.Length; i += 1)
            {
                connections[i].ID = Guid.NewGuid();
            }

            return connections;
        }
        
        public override void ClearCredentials()
        {
            base.ClearCredentials();
            // Blanks the user name, so the next interactive Login starts without a pre-filled name
            // and looks up no stored refresh token for the old one.
            this.UserName = string.Empty;
        }
        
        public override bool DeleteConnection(Connection connection)
        {
            // Uses Client directly without calling Login, so an earlier Login must have created
            // it. A null connection sends a null ID. Success is true only when the server reports
            // SaveResult.Success.
            return HandleWebException(() =>
            {
                var result = Client.DeleteConnection(connection?.ID.ToString());
                return result != null && result.Result == SaveResult.Success;
            });
        }
        
        public override void DisableDataSourcePassword()
        {
            base.DisableDataSourcePassword();
            // With this flag set, Login skips the stored refresh token and sets ForcePrompt on a
            // newly created authentication context.
            this.AlwaysAskForPassword = true;
        }
        
        public override Connection[] GetConnections()
        {
            // Returns null when login fails, so callers must handle a null array.
            Login();

            if (this.IsLogged == false)
                return null;

            using (DebugStopwatchManager.Create("RDMOConnectionDataSource::GetConnections",true, ProfilerLevel.Level1))
            {
                List<ConnectionInformation> result;

                // Takes the preloaded list from GetDataSourceSettings when one exists. It is used
                // once and cleared so later calls fetch fresh data.
                if (dataSourceSettingsConnectionData != null)
                {
                    using (DebugStopwatchManager.Create("From settings", true, ProfilerLevel.Level1))
                    {
                        result = dataSourceSettingsConnectionData.Select(connectionInfo => new ConnectionInformation { Entity = connectionInfo.ToConnectionInfoEntity() }).ToList();
                        dataSourceSettingsConnectionData = null;
                    }
                }
                else
                {
                    using (DebugStopwatchManager.Create("From API", true, ProfilerLevel.Level1))
                    {
                        // Goes through HandleWebException so a 403 triggers one re-login and
                        // retry. A null response ends the call with null.
                        var info = HandleWebException(GetConnectionEx);

                        if (info == null)
                            return null;

                        result = info.Connections.Select(entity => new ConnectionInformation { Entity = entity }).ToList();

                        // Only the API path updates the cache version here. On the preload path
                        // GetDataSourceSettings already set it.
                        this.ConnectionCacheVersion = info.Version;
                    }
                }

                LogManager.LogDebug($"{DebugStopwatchManager.IndentMessage("Read from remote DS", result.Count)}", DebugLevel.Debug);

                var infos = new List<Connection>();

                // Decrypts the entities and fills infos. Entries that fail CanAddConnectionInfo
                // are left out, so infos may be shorter than result.
                PopulateConnectionInfos(result, infos);

                LogManager.LogDebug(DebugStopwatchManager.IndentMessage("ToConnection", infos.Count), DebugLevel.Debug);
                LogManager.LogDebug(DebugStopwatchManager.IndentMessage("Intelligent online", infos.Count(connection => connection.IntelligentCacheAction == IntelligentCacheAction.Nothing)), DebugLevel.Verbose);

                if (this.SessionCachingType == SessionCachingType.Intelligent)
                    LogManager.LogDebug(DebugStopwatchManager.IndentMessage("Intelligent offline", infos.Count(connection => connection.IntelligentCacheAction == IntelligentCacheAction.Unchanged)), DebugLevel.Verbose);

                // Releases the entity data and connection references held by each wrapper once
                // infos owns the Connection objects.
                result.ForEach(connInfo => connInfo.Clear());

                return infos.ToArray();

            }

        }

	    /// <summary>
	    /// Returns a table with ID, name, description and subscription type columns. When userName
	    /// or serverUrl is empty it returns an empty table without calling the server. serverUrl is
	    /// only checked for emptiness, because requests go to Server through Client.
	    /// </summary>
	    public DataTable GetDataSources(string serverUrl, string userName)
        {
            var dataTable = new DataTable();
            dataTable.Columns.Add("DataSourceID");
            dataTable.Columns.Add(UIResources.colName);
            dataTable.Columns.Add(UIResources.colDescription);
            dataTable.Columns.Add(UIResources.colSubscriptionType);

            RDMODataSourceInfo[] dataSources = new RDMODataSourceInfo[0];

            if (string.IsNullOrEmpty(userName) == false && string.IsNullOrEmpty(serverUrl) == false)
            {
	            Login();

				// A failed login returns null, unlike the empty table returned for missing
				// arguments.
				if (IsLogged == false)
					return null;

                dataSources = HandleWebException(() =>
                {
                    var infoMultipleData = this.Client.GetDataSources(userName, string.Empty);

                    if (infoMultipleData == null)
                        return null;

                    return infoMultipleData.Data;
                });
            }

            if (dataSources != null)
            {
                for (int i = 0; i < dataSources.Length; i++)
                {
                    var ds = dataSources[i];
                    dataTable.Rows.Add(ds.ID, ds.Name, ds.Description, ds.SubscriptionType);
                }
            }

            // Marks every added row as unchanged, so consumers see no pending edits.
            dataTable.AcceptChanges();

            return dataTable;
        }

        public override DataSourceSettings GetDataSourceSettings()
        {
            Login();

            // A failed login or a cancel by the user both surface as
            // UserCancelConnectionException, not as a null result.
            if (this.IsLogged == false || (this.Client != null && this.Client.UserCanceled))
                throw new UserCancelConnectionException();

            var rdmDataSourceSettingsEntity = HandleWebException(GetConnectionsAndDataSourceSettingsEx);

            // A null response logs off without resetting credentials before throwing, so the next
            // use logs in again from scratch.
            if (rdmDataSourceSettingsEntity == null)
            {
                //Disconnect since something seems wrong with this DS
                Logoff(false);
                throw new UserCancelConnectionException();
            }

            // When connections come with the settings they are kept for the next GetConnections.
            // The cache ID comes from the intelligent or the plain ID, matching
            // SessionCachingType, so that HasSecurityChanged later compares like with like.
            if (rdmDataSourceSettingsEntity.IncludeConnections)
            {
                dataSourceSettingsConnectionData = rdmDataSourceSettingsEntity.Connections;
                LogManager.LogDebug(string.Format("Read from Settings : {0} connections", rdmDataSourceSettingsEntity.Connections.Length), DebugLevel.Debug);
                this.ConnectionCacheID = this.SessionCachingType == SessionCachingType.Intelligent ? rdmDataSourceSettingsEntity.IntelligentCacheID : rdmDataSourceSettingsEntity.ConnectionCacheID;
                this.ConnectionCacheVersion = rdmDataSourceSettingsEntity.Version;
            }

            // Prefers the serialized Settings string and otherwise copies the fields one by one;
            // see ToDataSourceSettings.
            return ToDataSourceSettings(rdmDataSourceSettingsEntity);
        }

        public RDMOSubscriptionType GetDataSourceSubscriptionType(string serverUrl, string username, string datasourceID)
        {
            // Login runs before the arguments are checked, so a call with blank arguments can
            // still prompt for credentials.
            Login();

            if (string.IsNullOrWhiteSpace(username) || string.IsNullOrWhiteSpace(serverUrl) || string.IsNullOrWhiteSpace(datasourceID) || IsLogged == false)
                return RDMOSubscriptionType.None;

            var datasources = HandleWebException(() =>
            {
                var infoMultipleData = this.Client.GetDataSources(username, string.Empty);

                if (infoMultipleData == null)
                    return null;

                return infoMultipleData.Data;
            });
            
            // A null or empty list from the server gives Free, while a list with no matching ID
            // gives None.
            if (ArrayUtils.IsNullOrEmpty(datasources))
                return RDMOSubscriptionType.Free;

            for (int i = 0; i < datasources.Length; i++)
            {
                var ds = datasources[i];

                // Case-insensitive match: a Guid whose ToString gives lower case still matches the
                // same ID written in upper case.
                if (string.Compare(ds.ID.ToString(), datasourceID, StringComparison.InvariantCultureIgnoreCase) == 0)
                    return RDMOManager.ToRDMOSubscriptionType(ds.SubscriptionType);
            }

            return RDMOSubscriptionType.None;
        }

        /// <summary>
        /// Example: attachments and sharing allowed and logs not allowed gives the attachments key
        /// and the sharing key, in that order. SetOfflineValues reads the list back.
        /// </summary>
        public override List<string> GetOfflineValues()
        {
            List<string> authorizedList = new List<string>();

            if (this.RDMOAttachment.DataSourceAllowAttachments)
                authorizedList.Add(DATASOURCE_ALLOW_ATTACHMENTS);

            if (this.RDMOLog.DataSourceAllowConnectionLogs)
                authorizedList.Add(DATASOURCE_ALLOW_LOGS);

            if (this.RDMOSecurity.DataSourceAllowSharing)
                authorizedList.Add(DATASOURCE_ALLOW_SHARING);

            return authorizedList;
        }

        /// <summary>
        /// Only a WebException whose response is HTTP 403 is retried. Any other exception,
        /// including a WebException without an HTTP response, is rethrown unchanged.
        /// </summary>
        public T HandleWebException<T>(Func<T> method)
        {
            try
            {
                return method();
            }
            catch (WebException w)
            {
                var response = w.Response as HttpWebResponse;

                bool shouldRetry = (response != null && response.StatusCode == HttpStatusCode.Forbidden);

                if (shouldRetry == false)
                    throw;

                // Clearing IsLogged and Client makes Login build a new client and authenticate
                // fully instead of returning the cached login. The delegates passed in read
                // this.Client when they run, so the retry uses the new client.
                this.IsLogged = false;

                this.Client = null;

                // Login can throw TryGoOfflineException here, which replaces the original 403.
                this.Login();

                try
                {
                    // The retry runs once. A second failure, 403 or not, propagates to the caller.
                    return method();
                }
                catch (Exception e)
                {
                    throw e;
                }
            }
        }

        /// <summary>
        /// True means the cached security view must be reloaded. Every failure path answers true,
        /// so when in doubt the cache is treated as stale.
        /// </summary>
        public override bool HasSecurityChanged()
        {
            // With no cache ID in memory, the offline engine's cache is used instead. An empty
            // Guid there means no usable cache. An expired cache is not adopted, so the check
            // below returns true.
            if (string.IsNullOrWhiteSpace(this.ConnectionCacheID))
            {
                if (this.OfflineEngine != null)
                {
                    if (this.OfflineEngine.CacheID == Guid.Empty)
                        return true;

                    if (OfflineEngine.IsExpired == false)
                    {
                        this.ConnectionCacheID = this.OfflineEngine.CacheID.ToString();
                        this.ConnectionCacheVersion = this.OfflineEngine.Version;
                    }
                }
            }

            if (string.IsNullOrWhiteSpace(this.ConnectionCacheID))
                return true;

            Login();

            if (this.IsLogged == false)
                return true;
            
            // The server's current cache ID and version; null means the call failed.
            var cacheValues = HandleWebException(GetConnectionCacheIDAndVersion);

            if (cacheValues == null)
                return true;

            // Kept for HasSessionChanged, which then does not need its own version request.
            currentMaxVersion = cacheValues.Version;

            // Compared case-insensitively against the ID that matches the caching type; any
            // difference means security has changed.
            return StringUtils.AreCaseInsensitiveEquals(this.ConnectionCacheID, this.SessionCachingType == SessionCachingType.Intelligent ? cacheValues.IntelligentCacheID : cacheValues.ConnectionCacheID) == false;
        }

        public override bool HasSessionChanged()
        {
            // Only intelligent caching uses versions. Other caching types defer to the base
            // implementation.
            if (this.SessionCachingType == SessionCachingType.Intelligent)
            {
                if (SupportIntelligentCaching)
                {
                    // Fetches the version only when HasSecurityChanged has not supplied a non-zero
                    // one.
                    if (currentMaxVersion == null || currentMaxVersion.SequenceEqual(new byte[32]))
                    {
                        currentMaxVersion = HandleWebException(GetMaxSessionVersion);
                    }

                    // A failed fetch is compared as 32 zero bytes, so VersionEqual decides against
                    // that value.
                    return VersionEqual(currentMaxVersion ?? new byte[32]) == false;
                }
            }

            return base.HasSessionChanged();
        }
        
        /// <summary>
        /// Returns the login result and sets IsLogged. It throws TryGoOfflineException when an
        /// unexpected error occurs, unless the global switch turns that off.
        /// </summary>
        public RDMOLoginEntity Login()
        {
            // Already logged in: returns the cached result without any network call.
            if (this.IsLogged)
                return this.LoginInfo;

            WebAuthentication.WebAuthentication webAuthentication = null;

            // This local function captures the variable webAuthentication, so when the client
            // calls it, it uses the instance assigned below in this Login.
            string OnClientRefreshToken()
            {
                return RefreshClientToken(webAuthentication);
            }

            // The client and its authentication context are built once and reused. ForcePrompt
            // follows AlwaysAskForPassword. A dialog that accepts a user name gets the current
            // name filled in.
            if (this.Client == null)
            {
                var authenticationContext = CloudManager.CreateAuthenticationContext();

                this.Client = new CloudClient(this.Server + API_ROUTE, authenticationContext);

                var browser = authenticationContext.Browser as IAuthenticationDialog;

                authenticationContext.ForcePrompt = this.AlwaysAskForPassword;

                if (browser != null)
                {
                    browser.UserName = this.UserName;
                }
            }

            try
            {
                var loginParameters = new RDMOLoginParameters();

                loginParameters.DataSourceID = this.DataSourceID;

                webAuthentication = new WebAuthentication.WebAuthentication(this.Client.AuthenticationContext);

                var refreshToken = string.Empty;

                // The stored refresh token is read only when the user is not forced to type a
                // password.
                if (this.AlwaysAskForPassword == false)
                {
                    refreshToken = LucidManager.GetRefreshToken(UserName);
                }

                // First attempt: the application password, in ApplicationPassword mode and only
                // when one is set. Exceptions here are logged and the refresh-token attempt
                // follows.
                try
                {
                    var applicationPassword = ApplicationPassword;

                    if (ConnectionMode == RDMOConnectionMode.ApplicationPassword && string.IsNullOrWhiteSpace(applicationPassword) == false)
                    {
                        //We got a application password that we can use
                        var appPasswordToken = webAuthentication.ApplicationPasswordToken(this.UserName, applicationPassword);

                        this.Client.DaldevelLoginCredentials.BearerToken = appPasswordToken;

                        var loginInfoData = this.Client.Login(loginParameters);
                        LoginInfo = loginInfoData != null ? loginInfoData.Data : null;

                        // Success and SuccessRevealRequiresSTP are the only results treated as
                        // logged in, here and in the later attempts.
                        if (LoginInfo != null && (LoginInfo.Result == RDMOLoginResult.Success || LoginInfo.Result == RDMOLoginResult.SuccessRevealRequiresSTP))
                        {
                            IsLogged = true;
                        }
                        else
                        {
                            // A rejected password shows an error and sets IsLogged to false. The
                            // attempt still fetches data source info and returns the failed
                            // result, without trying the other ways.
                            UIService.ShowErrorMessage(MsgResources.InvalidApplicationPassword);
                            LoginInfo = CreateFailLoginInfo();
                        }

                        // Attaches the handler so the client can ask RefreshClientToken for a new
                        // bearer token while requests run.
                        this.Client.OnRefreshToken -= OnClientRefreshToken;
                        this.Client.OnRefreshToken += OnClientRefreshToken;

                        // When info is returned, the three permission flags are copied into the
                        // sub data sources. When info is null, the flags keep their earlier
                        // values.
                        var infoDataResult = this.Client.GetDataSourceInfo();


                        DataSourceInfo = infoDataResult != null ? infoDataResult.Data : null;

                        if (this.DataSourceInfo != null)
                        {
                            this.RDMOAttachment.DataSourceAllowAttachments = DataSourceInfo.AllowAttachments;
                            this.RDMOLog.DataSourceAllowConnectionLogs = DataSourceInfo.AllowConnectionLogs;
                            this.RDMOSecurity.DataSourceAllowSharing = DataSourceInfo.AllowSharing;
                        }

                        return LoginInfo;
                    }
                }
                catch (Exception ex)
                {
                    LogManager.LogDebug(ex);
                }


                // Second attempt: the stored refresh token. Item1 is the new refresh token and
                // Item2 the bearer token, and both must be non-empty.
                try
                {
                    if (string.IsNullOrWhiteSpace(refreshToken) == false)
                    {
                        var tuple = webAuthentication.RefreshToken(refreshToken);

                        if (string.IsNullOrEmpty(tuple.Item2) == false)
                        {
                            if (String.IsNullOrEmpty(tuple.Item1) == false)
                            {
                                this.Client.DaldevelLoginCredentials.BearerToken = tuple.Item2;
                                this.Client.DaldevelLoginCredentials.RefreshToken = tuple.Item1;

                                var loginInfoData = this.Client.Login(loginParameters);
                                LoginInfo = loginInfoData != null ? loginInfoData.Data : null;

                                if (LoginInfo != null && (LoginInfo.Result == RDMOLoginResult.Success || LoginInfo.Result == RDMOLoginResult.SuccessRevealRequiresSTP))
                                {
                                    // After success the new refresh token replaces the stored one,
                                    // so the next session can log in silently.
                                    LucidManager.AddRefreshToken(UserName, this.Client.DaldevelLoginCredentials.RefreshToken);
                                    IsLogged = true;

                                    this.Client.OnRefreshToken -= OnClientRefreshToken;
                                    this.Client.OnRefreshToken += OnClientRefreshToken;

                                    var infoDataResult = this.Client.GetDataSourceInfo();

                                    DataSourceInfo = infoDataResult != null ? infoDataResult.Data : null;

                                    if (this.DataSourceInfo != null)
                                    {
                                        this.RDMOAttachment.DataSourceAllowAttachments = DataSourceInfo.AllowAttachments;
                                        this.RDMOLog.DataSourceAllowConnectionLogs = DataSourceInfo.AllowConnectionLogs;
                                        this.RDMOSecurity.DataSourceAllowSharing = DataSourceInfo.AllowSharing;
                                    }

                                    return LoginInfo;
                                }

                                // A refresh token that does not lead to success is removed from
                                // storage, so later logins do not keep trying it.
                                LucidManager.RemoveRefreshToken(UserName);
                            }
                        }
                    }
                }
                catch
                {
                    // Any exception in this attempt also removes the stored token and moves on to
                    // interactive authentication.
                    LucidManager.RemoveRefreshToken(UserName);
                }

                // Third attempt: interactive authentication. Null means the user cancelled, which
                // sets UserCancelled and returns a failed result.
                var credentials = webAuthentication.Authenticate(UserName, true);

                if (credentials == null)
                {
                    UserCancelled = true;
                    return CreateFailLoginInfo();
                }

                this.Client.DaldevelLoginCredentials = credentials;
                var loginInfoDataResult = this.Client.Login(loginParameters);
                this.LoginInfo = loginInfoDataResult != null ? loginInfoDataResult.Data : null;
            }
            catch (Exception ex)
            {
                // Errors are logged silently. By default the caller is asked to go offline through
                // TryGoOfflineException.
                LogManager.LogSilentError(ex);

                if (RDMOManager.DisableGoOfflineFromLucidLogin == false)
                    throw new TryGoOfflineException(ex.Message);

                return CreateFailLoginInfo();

            }

            if (this.LoginInfo == null)
                return CreateFailLoginInfo();

            // Sets IsLogged from the interactive result, using the same two success results as the
            // earlier attempts.
            this.IsLogged = this.LoginInfo.Result == RDMOLoginResult.Success || LoginInfo.Result == RDMOLoginResult.SuccessRevealRequiresSTP;

            if (this.IsLogged)
            {
                this.Client.OnRefreshToken -= OnClientRefreshToken;
                this.Client.OnRefreshToken += OnClientRefreshToken;

                var infoDataResult = this.Client.GetDataSourceInfo();

                DataSourceInfo = infoDataResult != null ? infoDataResult.Data : null;

                if (this.DataSourceInfo != null)
                {
                    this.RDMOAttachment.DataSourceAllowAttachments = DataSourceInfo.AllowAttachments;
                    this.RDMOLog.DataSourceAllowConnectionLogs = DataSourceInfo.AllowConnectionLogs;
                    this.RDMOSecurity.DataSourceAllowSharing = DataSourceInfo.AllowSharing;
                }
            }

            // Stores the client's current refresh token for UserName after the interactive
            // attempt, whatever its result.
            LucidManager.AddRefreshToken(UserName, this.Client.DaldevelLoginCredentials.RefreshToken);

            return this.LoginInfo;
        }

        public override void Logoff(bool resetCredentials = true)
        {
            try
            {
                // Cleared before Logout, so Login authenticates again even if Logout throws.
                // Client is kept and the next Login reuses it.
                IsLogged = false;

                var client = this.Client;

                if (client == null)
                    return;
                
                client.Logout();
            }
            catch (Exception ex)
            {
                LogManager.LogSilentError(ex);
            }
        }

        /// <summary>
        /// Marks the offline cache dirty whenever one of the login-related settings differs from
        /// the original. The base check runs first, and a dirty result from it stays dirty.
        /// </summary>
        public override void OfflineCacheDirty(BaseConnectionDataSource original)
        {
            base.OfflineCacheDirty(original);

            if (this.IsOfflineCacheDirty)
                return;

            var rdmo = original as RDMOConnectionDataSource;

            if (rdmo == null)
                return;

            // Assumed dirty first. Each early return below keeps it dirty, and only when all six
            // values match is it cleared again.
            this.IsOfflineCacheDirty = true;

            if (rdmo.AlwaysAskForPassword != this.AlwaysAskForPassword)
                return;

            if (OriginalCompare(rdmo.DataSourceID, this.DataSourceID) == false)
                return;

            if (OriginalCompare(rdmo.Server, this.Server) == false)
                return;

            if (OriginalCompare(rdmo.UserName, this.UserName) == false)
                return;

            if (OriginalCompare(rdmo.ApplicationPassword, this.ApplicationPassword) == false)
                return;

            if (rdmo.ConnectionMode != this.ConnectionMode)
                return;

            this.IsOfflineCacheDirty = false;
        }

        /// <summary>
        /// Any exception counts as offline.
        /// </summary>
        public override bool PingOnline()
        {
            try
            {
                if (string.IsNullOrEmpty(Server))
                    return false;

                // With ping turned off the server is assumed reachable, so no request is made.
                if (PingOnlineMethod == PingOnlineMethod.None)
                    return true;

                return PingManager.IsUrlOnline(this.Server);
                
            }
            catch (Exception ex)
            {
                LogManager.LogSilentError(ex);
                return false;
            }

        }

        /// <summary>
        /// Converts the stored password when the master key changes. A null old key means the
        /// stored value is Base64, and a null new key means it is stored as Base64. Example:
        /// turning encryption off passes the old key and null, so the value is decrypted and then
        /// Base64 encoded.
        /// </summary>
        public void RekeyApplicationPassword(byte[] oldMasterKey, byte[] newMasterKey)
        {
            try
            {
                string decodedPassword = oldMasterKey != null ? SafeApplicationPassword.DecryptWithKeyAsString(oldMasterKey) : Encoding.UTF8.GetString(StringUtils.DecodeBase64(SafeApplicationPassword));

                // A blank decoded password leaves the stored value as it was. Errors are logged
                // and also leave it as it was.
                if (string.IsNullOrWhiteSpace(decodedPassword) == false)
                {
                    SafeApplicationPassword = newMasterKey != null ? decodedPassword.EncryptWithKeyAsString(newMasterKey) : StringUtils.EncodeBase64(Encoding.UTF8.GetBytes(decodedPassword));
                }
            }
            catch (Exception ex)
            {
                LogManager.LogDebug(ex);
            }

        }

        /// <summary>
        /// Returns null when the server gives no result. On a failed save the error is shown and
        /// Exists is still returned.
        /// </summary>
        public override bool? SaveConnection(Connection connection)
        {
            using (DebugStopwatchManager.Create("SaveConnection", true, ProfilerLevel.Level1))
            {
                // Encrypts with the global security provider, not with one tied to this instance.
                var saveResult = this.HandleWebException(() => Client.SaveConnection(ToConnectionInfoEntity(this, connection, SecurityProviderManager.Provider)));

                if (saveResult == null)
                    return null;

                if (saveResult.Result != SaveResult.Success)
                    RDMOManager.ShowSaveResultError(saveResult.Result, saveResult.ErrorMessage);

                return saveResult.Exists;
            }
        }

        public override void SaveConnectionOverrides(string content)
        {
            ConnectionOverrideInfoEntity info = new ConnectionOverrideInfoEntity();
            info.Data = content;
            // Overrides are saved under the current user info ID, or Guid.Empty when there is
            // none.
            info.ID = SecurityManager.UserInfoID ?? Guid.Empty;

            this.HandleWebException(() => Client.SaveConnectionOverride(info));
        }

        public override void SaveDataSourceSettings(DataSourceSettings dataSourceSettings)
        {
            // The server's result is ignored. Only a 403 is retried, and other errors propagate.
            HandleWebException(() => Client.SaveDataSourceSettings(ToRDMODataSourceSettings(dataSourceSettings)));
        }

        public override void SetOfflineValues(List<string> values)
        {
            // A null list leaves all flags as they were. With a list, each flag becomes true only
            // when its key is in the list.
            if (values == null)
                return;

            if (this.RDMOAttachment != null)
            {
                this.RDMOAttachment.DataSourceAllowAttachments = values.Contains(DATASOURCE_ALLOW_ATTACHMENTS);
            }
            if (this.RDMOLog != null)
            {
                this.RDMOLog.DataSourceAllowConnectionLogs = values.Contains(DATASOURCE_ALLOW_LOGS);
            }
            if (this.RDMOSecurity != null)
            {
                this.RDMOSecurity.DataSourceAllowSharing = values.Contains(DATASOURCE_ALLOW_SHARING);
            }
        }

        /// <summary>
        /// This data source always asks for its two-factor info to be serialized.
        /// </summary>
        public override bool ShouldSerializeTwoFactorInfo()
        {
            return true;
        }

        /// <summary>
        /// These factory overrides create the RDMO sub data sources that the typed properties above
        /// cast to.
        /// </summary>
        protected override AttachmentSubDataSource CreateAttachmentSubDataSource()
        {
            return new RDMOAttachmentSubDataSource();
        }

        protected override InformationSubDataSource CreateInformationSubDataSource()
        {
            return new RDMOInformationSubDataSource();
        }

        protected override LogSubDataSource CreateLogSubDataSource()
        {
            return new RDMOLogSubDataSource();
        }

        protected override SecuritySubDataSource CreateSecuritySubDataSource()
        {
            return new RDMOSecuritySubDataSource();
        }

        /// <summary>
        /// Logs only entries whose decryption produced no Connection. It does nothing when
        /// multi-thread loading is off or the debug level is too low.
        /// </summary>
        private static void Debug(ConnectionInformation connectionInformation)
        {
            if (OptionManager.Options.DisableMultiThreadLoading)
                return;

            if (OptionManager.Options.IsDebugLevel(DebugLevel.Debug) == false)
                return;

            if (connectionInformation.Connection != null)
                return;

            // The message is the error text, or else the raw entity data, or else a fixed notice.
            string output = connectionInformation.ErrorMessage;

            if (string.IsNullOrEmpty(output))
            {
                output = connectionInformation.Entity.Data;

                if (string.IsNullOrEmpty(output))
                {
                    output = "No Connection nor Data Available";
                }
            }

            // Example: a 250-character message keeps 199 characters plus "...", which gives 202
            // characters.
            if (output.Length > 199)
            {
                output = output.Substring(0, 199) + "...";
            }

            LogManager.LogDebug($"Entity.ID : {connectionInformation.Entity.ID} - Connection: {output} - {(string.IsNullOrEmpty(connectionInformation.ErrorMessage) ? "ok" : "error")}", DebugLevel.Debug);
        }

        /// <summary>
        /// Maps one entity to the batch decryption input. Object points back to the wrapper so the
        /// decrypted connection can be copied back to it.
        /// </summary>
        private static DatabaseConnectionInformation CreateDatabaseConnectionInformation(ConnectionInformation connectionInformation)
        {
            return new DatabaseConnectionInformation()
            {
                ConnectionID = connectionInformation.Entity.ID,
                Value = connectionInformation.Entity.Data,
                Object = connectionInformation,
                SecurityGroup = connectionInformation.Entity.SecurityGroup,
                AttachmentCount = connectionInformation.Entity.AttachmentCount,
                AttachmentPrivateCount = connectionInformation.Entity.AttachmentPrivateCount,
                TodoOpenCount = connectionInformation.Entity.TodoOpenCount,
                HandbookCount = connectionInformation.Entity.HandbookCount
            };
        }

        /// <summary>
        /// Decrypts all entities in one batch and then builds the final list, so the loop below can
        /// read each wrapper's Connection. The isMultithread flag only changes the stopwatch
        /// labels.
        /// </summary>
        private void PopulateConnectionInfos(List<ConnectionInformation> connectionInformations, List<Connection> infos)
        {
            bool isMultithread = OptionManager.Options.DisableMultiThreadLoading == false;

            DebugStopwatch GetNonMultithreadingStopwatch(DebugStopwatch swTotal)
            {
                return DebugStopwatchManager.Create("Parallel non-multithreading" + (isMultithread ? " (multithreading)" : string.Empty), swTotal, false, false,
                    ProfilerLevel.Level1);
            }

            DebugStopwatch GetParallelStopwatch(DebugStopwatch swTotal)
            {
                return DebugStopwatchManager.Create("Parallel" + (isMultithread ? " (multithreading)" : string.Empty), swTotal, false, false,
                    ProfilerLevel.Level1);
            }

            using (var swTotal = GetStopWatch())
            {
                using (var swDecryption = GetParallelStopwatch(swTotal))
                {
                    using (var swParsing = GetNonMultithreadingStopwatch(swTotal))
                    {
                        var infos2 = connectionInformations.Select(CreateDatabaseConnectionInformation).ToList();

                        DatabaseConnectionInformation.DecryptAndDeserializeData(this, infos2);
                        // Copies each decrypted connection back to its wrapper, using the back
                        // reference set in CreateDatabaseConnectionInformation.
                        infos2.ForEach(info => ((ConnectionInformation)info.Object).Connection = info.Connection);

                        foreach (var connInfo in connectionInformations)
                        {
                            var entity = connInfo.Entity;

                            // An intelligent-cache entry marked Unchanged and sent without data
                            // becomes a stub built from metadata only, skipping decryption checks
                            // and Debug.
                            if (string.IsNullOrEmpty(entity.Data) && entity.IntelligentCacheAction == IntelligentCacheAction.Unchanged)
                            {
                                infos.Add(new Connection()
                                {
                                    Group = entity.MetaData.Group,
                                    ConnectionType = entity.MetaData.ConnectionType,
                                    Name = entity.MetaData.Name,
                                    ID = entity.ID,
                                    SecurityGroup = entity.SecurityGroup,
                                    IntelligentCacheAction = entity.IntelligentCacheAction
                                });

                                continue;
                            }

                            Debug(connInfo);

                            // Entries rejected by CanAddConnectionInfo are skipped, so the output
                            // may have fewer items than the input.
                            if (CanAddConnectionInfo(connInfo, swDecryption, swParsing) == false)
                                continue;

                            var conn = connInfo.Connection;

                            // Server-side fields overwrite what was decrypted, so ID, security
                            // group, group and cache action always follow the entity.
                            conn.ID = entity.ID;
                            conn.SecurityGroup = entity.SecurityGroup;
                            conn.Group = entity.MetaData.Group;
                            conn.IntelligentCacheAction = entity.IntelligentCacheAction;

                            // Shared templates keep their decrypted name, and every other
                            // connection takes the name from the metadata.
                            if (conn.SharedTemplate == false)
                                conn.Name = entity.MetaData.Name;

                            infos.Add(conn);
                        }
                    }
                }
            }
        }

        private ConnectionInfosEntity GetConnectionEx()
        {
            // Sends the current cache version with the request. A null response gives null, and
            // the caller treats that as failure.
            var infoData = Client.GetConnectionsEx(this.ConnectionCacheVersion);

            if (infoData == null)
                return null;

            return infoData.Data;
        }

        private RDMODataSourceSettings GetConnectionsAndDataSourceSettingsEx()
        {
            // Same pattern as GetConnectionEx, used by GetDataSourceSettings for the combined
            // settings and connections.
            var infoData = Client.GetDataSourceSettingsAndConnectionsEx(ConnectionCacheVersion);

            if (infoData == null)
                return null;

            return infoData.Data;
        }

        /// <summary>
        /// Null gives default settings. A non-empty serialized Settings string wins. When it is
        /// empty or deserializes to null, the fields are copied one by one from the entity.
        /// </summary>
        internal static DataSourceSettings ToDataSourceSettings(RDMODataSourceSettings rdmDataSourceSettingsEntity)
        {
            if (rdmDataSourceSettingsEntity == null)
                return new DataSourceSettings();

            DataSourceSettings dataSourceSettings = null;

            if (string.IsNullOrEmpty(rdmDataSourceSettingsEntity.Settings) == false)
                dataSourceSettings = SerializationManager.LoadObjectFromString<DataSourceSettings>(rdmDataSourceSettingsEntity.Settings);

            if (dataSourceSettings != null)
                return dataSourceSettings;

            dataSourceSettings = new DataSourceSettings();

            dataSourceSettings.AllowClipboardPassword = rdmDataSourceSettingsEntity.AllowClipboardPassword;
            dataSourceSettings.AllowDatasourceDomainVariable = rdmDataSourceSettingsEntity.AllowDatasourceDomainVariable;
            dataSourceSettings.AllowDatasourcePasswordVariable = rdmDataSourceSettingsEntity.AllowDatasourcePasswordVariable;
            dataSourceSettings.AllowDatasourceUsernameVariable = rdmDataSourceSettingsEntity.AllowDatasourceUsernameVariable;
            dataSourceSettings.AllowLogCommentsEditing = rdmDataSourceSettingsEntity.AllowLogCommentsEditing;
            dataSourceSettings.AllowLocalSpecificSettings = rdmDataSourceSettingsEntity.AllowLocalSpecificSettings;
            dataSourceSettings.AllowOfflineMode = rdmDataSourceSettingsEntity.AllowOfflineMode;
            dataSourceSettings.AllowOfflineEdit = rdmDataSourceSettingsEntity.AllowOfflineEdit;
            dataSourceSettings.AllowOfflineCaching = rdmDataSourceSettingsEntity.AllowOfflineCaching;
            dataSourceSettings.AllowRevealPassword = rdmDataSourceSettingsEntity.AllowRevealPassword;
            dataSourceSettings.AllowRightsPropagationByRole = rdmDataSourceSettingsEntity.AllowRightsPropagationByRole;
            dataSourceSettings.UseLegacySecurity = rdmDataSourceSettingsEntity.UseLegacySecurity;
            dataSourceSettings.AllowSendKeyPassword = rdmDataSourceSettingsEntity.AllowSendKeyPassword;
            dataSourceSettings.AllowConnectionLogs = rdmDataSourceSettingsEntity.AllowConnectionLogs;
            dataSourceSettings.AllowShortcuts = rdmDataSourceSettingsEntity.AllowShortcuts;
            dataSourceSettings.AllowConnectionStates = rdmDataSourceSettingsEntity.AllowConnectionStates;
            dataSourceSettings.AllowUserSpecificSettings = rdmDataSourceSettingsEntity.AllowUserSpecificSettings;
            dataSourceSettings.AllowCredentialRepositoryInPrivateVault = rdmDataSourceSettingsEntity.AllowCredentialRepositoryInPrivateVault;
            dataSourceSettings.AllowAttachments = rdmDataSourceSettingsEntity.AllowAttachments;
            dataSourceSettings.AutoLockTimeOut = rdmDataSourceSettingsEntity.AutoLockTimeOut;
            dataSourceSettings.AutoLockOnIdle = rdmDataSourceSettingsEntity.AutoLockOnIdle;
            dataSourceSettings.AutoLockOnMinimize = rdmDataSourceSettingsEntity.AutoLockOnMinimize;
            dataSourceSettings.ConnectionUnsafePassword = rdmDataSourceSettingsEntity.ConnectionUnsafePassword;
            dataSourceSettings.CheckMinimalVersion = rdmDataSourceSettingsEntity.CheckMinimalVersion;

            dataSourceSettings.DisableToolPassword = rdmDataSourceSettingsEntity.DisableToolPassword;
			dataSourceSettings.DisableUserSpecificSettingsPassword = rdmDataSourceSettingsEntity.DisableUserSpecificSettingsPassword;
	        dataSourceSettings.DisableRdmAgentAndJump = rdmDataSourceSettingsEntity.DisableRdmAgentAndJump;

            dataSourceSettings.DisablePasswordVariable = rdmDataSourceSettingsEntity.DisablePasswordVariable;
            dataSourceSettings.DisableSharedPassword = rdmDataSourceSettingsEntity.DisableSharedPassword;
            dataSourceSettings.DisableSharedFavorites = rdmDataSourceSettingsEntity.DisableSharedFavorites;
            dataSourceSettings.DisableLocalPassword = rdmDataSourceSettingsEntity.DisableLocalPassword;
            dataSourceSettings.DisableDataSourcePassword = rdmDataSourceSettingsEntity.DisableDataSourcePassword;
            dataSourceSettings.DisableDragAndDrop = rdmDataSourceSettingsEntity.DisableDragAndDrop;
            dataSourceSettings.EnableSynchronizationByNonAdministrators = rdmDataSourceSettingsEntity.EnableSynchronizationByNonAdministrators;
            dataSourceSettings.DisablePrivateVault = rdmDataSourceSettingsEntity.DisablePrivateVault;
            dataSourceSettings.EnableConnectionAfterExpiration = rdmDataSourceSettingsEntity.EnableConnectionAfterExpiration;
            dataSourceSettings.DisableAutoUpdate = rdmDataSourceSettingsEntity.DisableAutoUpdate;
            dataSourceSettings.OfflineModeExpiration = rdmDataSourceSettingsEntity.OfflineModeExpiration;
	        dataSourceSettings.HideRegistration = rdmDataSourceSettingsEntity.HideRegistration;
            dataSourceSettings.SecurityProviderName = rdmDataSourceSettingsEntity.SecurityProviderName;
            dataSourceSettings.SecurityProviderSettings = rdmDataSourceSettingsEntity.SecurityProviderSettings;
            dataSourceSettings.SystemMessage = rdmDataSourceSettingsEntity.SystemMessage;
            dataSourceSettings.RDMInstallerPath = rdmDataSourceSettingsEntity.RDMInstallerPath;
            dataSourceSettings.RDMMinimalVersion = rdmDataSourceSettingsEntity.RDMMinimalVersion;
            dataSourceSettings.PVMInstallerPath = rdmDataSourceSettingsEntity.PVMInstallerPath;
            dataSourceSettings.PVMMinimalVersion = rdmDataSourceSettingsEntity.PVMMinimalVersion;
            dataSourceSettings.PasswordClipboard = rdmDataSourceSettingsEntity.PasswordClipboard;
            dataSourceSettings.PasswordHistory = rdmDataSourceSettingsEntity.PasswordHistory;
            dataSourceSettings.ForceApplicationPasswordWindows = rdmDataSourceSettingsEntity.ForceApplicationPasswordWindows;
            dataSourceSettings.ResolveCredentialsInOverview = rdmDataSourceSettingsEntity.ResolveCredentialsInOverview;
            dataSourceSettings.ExcludedTypes = rdmDataSourceSettingsEntity.ExcludedTypes;
            dataSourceSettings.Serial = rdmDataSourceSettingsEntity.Serial;
            dataSourceSettings.JumpSerial = rdmDataSourceSettingsEntity.JumpSerial;
            dataSourceSettings.SSHSessionRecordingType = rdmDataSourceSettingsEntity.SSHSessionRecordingType;

            return dataSourceSettings;
        }

        private CacheValues GetConnectionCacheIDAndVersion()
        {
            // Called only through HandleWebException. A null response gives null, which
            // HasSecurityChanged treats as changed.
            var infoData = Client.GetConnectionCacheIDAndVersion(DataSourceID);

            if (infoData == null)
                return null;

            return infoData.Data;
        }

        private byte[] GetMaxSessionVersion()
        {
            // Called only through HandleWebException. A null result is treated as 32 zero bytes by
            // HasSessionChanged.
            var infoData = Client.GetMaxSessionVersion(DataSourceID);

            if (infoData == null)
                return null;

            return infoData.Data;
        }

        internal static DebugStopwatch GetStopWatch()
        {
            // The same label is used for every call, so the timings of all connection conversions
            // go to one stopwatch name.
            return DebugStopwatchManager.Create("RDMOConnectionDataSource::ToConnection", true, ProfilerLevel.Level1);
        }

        private RDMOLoginEntity CreateFailLoginInfo()
        {
            // Besides building the result, this clears IsLogged, so every failure path leaves the
            // instance logged out.
            this.IsLogged = false;

            return new RDMOLoginEntity { Result = RDMOLoginResult.Error };
        }

        /// <summary>
        /// Gives the client a bearer token when it asks through OnRefreshToken. Application
        /// password mode asks for a new token and keeps the old one if the new token is blank.
        /// </summary>
        private string RefreshClientToken(WebAuthentication.WebAuthentication webAuthentication)
        {
            try
            {
                if (this.ConnectionMode == RDMOConnectionMode.ApplicationPassword && string.IsNullOrWhiteSpace(this.ApplicationPassword) == false)
                {
                    var appPasswordToken = webAuthentication.ApplicationPasswordToken(this.UserName, this.ApplicationPassword);

                    if (string.IsNullOrWhiteSpace(appPasswordToken) == false)
                        this.Client.DaldevelLoginCredentials.BearerToken = appPasswordToken;

                    return this.Client.DaldevelLoginCredentials.BearerToken;
                }

                // Without a refresh token on the client, the current bearer token is returned
                // unchanged.
                if (string.IsNullOrEmpty(this.Client.DaldevelLoginCredentials.RefreshToken))
                    return this.Client.DaldevelLoginCredentials.BearerToken;

                // The token sent is the stored refresh token for UserName, not the one held by the
                // client.
                var tuple = new WebAuthentication.WebAuthentication(this.Client.AuthenticationContext).RefreshToken(LucidManager.GetRefreshToken(this.UserName));

                // Only a non-blank new refresh token updates both tokens and replaces the stored
                // token. Otherwise the old bearer token is returned.
                if (string.IsNullOrWhiteSpace(tuple.Item1) == false)
                {
                    this.Client.DaldevelLoginCredentials.BearerToken = tuple.Item2;
                    this.Client.DaldevelLoginCredentials.RefreshToken = tuple.Item1;

                    LucidManager.RemoveRefreshToken(this.UserName);
                    LucidManager.AddRefreshToken(this.UserName, this.Client.DaldevelLoginCredentials.RefreshToken);
                }

                return this.Client.DaldevelLoginCredentials.BearerToken;
            }
            catch (Exception ex)
            {
                LogManager.LogDebug(ex);
                // Any failure is logged and turned into a request to go offline.
                throw new TryGoOfflineException();
            }
        }

        #endregion

	    #region Class

	    /// <summary>
	    /// Adds the application's proxy settings to every request after the base headers are set.
	    /// </summary>
	    public class CloudClient : CloudWebClient
        {
            #region Constructor
            public CloudClient(string baseAddress, DaldevelAuthenticationContext authenticationContext)
                : base(baseAddress, authenticationContext)
            {
            }
            #endregion

            #region Method
            protected override void SetRequestHeaders(HttpWebRequest webRequest)
            {
                base.SetRequestHeaders(webRequest);

                ProxyManager.ApplyProxy(webRequest);
            }
            #endregion
        }
        
	    /// <summary>
	    /// Pairs a server entity with the Connection decrypted from it during
	    /// PopulateConnectionInfos. ErrorMessage has a private setter and only Clear writes it, so
	    /// Debug usually falls back to Data.
	    /// </summary>
	    private class ConnectionInformation
        {
            public Connection Connection { get; set; }

            public ConnectionInfoEntity Entity { get; set; }

            public String ErrorMessage { get; private set; }

            /// <summary>
            /// Called at the end of GetConnections to drop references once the connections have
            /// been copied out.
            /// </summary>
            public void Clear()
            {
                ErrorMessage = string.Empty;
                Connection = null;
                Entity = null;
            }
        }

        #endregion

    }
}

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    /// <summary>
    /// Names of the JSON parameters sent to the RDMS web API.
    /// </summary>
    public static class JsonNames
    {
        public const string ConnectionIDiOSAndroid = "connectionIDiOSAndroid";
        public const string DataOptionsEntityiOSAndroid = "dataOptionsEntityiOSAndroid";
        public const string DeleteConnectionLogFilteriOSAndroid = "deleteConnectionLogFilteriOSAndroid";
        public const string HistoryIDiOSAndroid = "historyIDiOSAndroid";
        public const string LoginParametersiOSAndroid = "loginParametersiOSAndroid";
        public const string UserInfoIdiOSAndroid = "userInfoIdiOSAndroid";
    }
}

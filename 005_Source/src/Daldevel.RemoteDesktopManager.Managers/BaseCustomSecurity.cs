namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// The part of the security of a user that the user may change: the user's own settings of the data source, as
    /// saved (XML).
    /// </summary>
    public class BaseCustomSecurity
    {
        public string UserSettingsValue { get; set; }
    }
}

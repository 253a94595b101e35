namespace Daldevel.RemoteDesktopManager
{
    public enum GroupConnectionType
    {
        None,
        Generic,
        Folder,
        Clone,
        Company,
        Customer,
        Site,
        Domain,
        Server,
        Workstation,
        Device,
        Software,
        AddOnGroup,
        PolyglotGroup,
        VarGroup,
        TeamPassFolder,
        OneDriveFolder,
        GoogleDriveFolder,
        One4AllTeamsGroup,
        PasswordBoxGroup,
        DataSourceStoredCredential,
        SqlServer
    }
}

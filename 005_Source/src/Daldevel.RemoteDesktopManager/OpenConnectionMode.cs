namespace Daldevel.RemoteDesktopManager
{
    public enum OpenConnectionMode
    {
        Default,
        Normal,
        Auto,
        Embedded,
        External,
        NewSessionOrEmbedded,
        Console,
        AdminConsole,
        Credential,
        Custom,
        Jump,
        Disconnect,
        NoConnectionAction,
        ConnectionInformation,
        WebLogin,
        CopyUrl,
        CopyUserName,
        CopyPassword,
        CopyLoginDomainPassword
    }
}

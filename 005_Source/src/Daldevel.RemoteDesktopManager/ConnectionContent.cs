namespace Daldevel.RemoteDesktopManager
{
    public enum ConnectionContent
    {
        Connections,
        Sessions,
        Groups,
        Computers,
        Credentials,
        CredentialsAndCredentialDataEntries,
        DataEntries,
        Documents,
        Contacts,
        Phonebooks,
        ConnectionStrings,
        ApplicationTools,
        SessionTools,
        Macros,
        MacroOrScriptOnly,
        SyncConnections,
        VPNs,
        LocalTemplate,
        SharedTemplate
    }
}

namespace Daldevel.RemoteDesktopManager
{
    /// <summary>
    /// Why an entry is opened in its editor.
    /// </summary>
    public enum ConnectionEditMode
    {
        TemplateEdition = 1,
        EditIfAudit = 2
    }
}

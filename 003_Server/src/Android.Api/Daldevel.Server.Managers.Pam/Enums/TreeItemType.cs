/*
 * Node kinds for BrokeringTreeItem.ItemType, telling credentials apart from folders.
 */
namespace Daldevel.Server.Managers.Pam.Enums
{
    // 0 = Credential 1 = Folder
    public enum TreeItemType
    {
        Credential,
        Folder
    }
}

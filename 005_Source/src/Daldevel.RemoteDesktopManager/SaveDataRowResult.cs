namespace Daldevel.RemoteDesktopManager
{
    public enum SaveDataRowResult
    {
        NoItemSaved = 0,
        Failed = NoItemSaved,
        Failure = NoItemSaved,
        Error = NoItemSaved,
        NothingToDo = NoItemSaved,
        Updated = 1,
        ItemUpdated = Updated,
        OK = Updated,
        Created = 2,
        ItemInserted = Created,
        Added = Created,
        Success = Created
    }
}

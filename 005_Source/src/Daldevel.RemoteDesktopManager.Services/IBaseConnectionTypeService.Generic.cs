namespace Daldevel.RemoteDesktopManager.Services
{
    /// <summary>
    /// A connection type service registered for the connection type enum T and its descriptor D.
    /// </summary>
    public interface IBaseConnectionTypeService<T, D> : IBaseConnectionTypeService
    {
        new D[] Descriptors { get; }

        D Find(T connectionType, string connectionSubType);
    }
}

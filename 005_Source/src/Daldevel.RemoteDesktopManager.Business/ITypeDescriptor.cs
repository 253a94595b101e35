namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// A kind of item described by a type value (a connection type, a data entry type, ...) and a sub type.
    /// </summary>
    public interface ITypeDescriptor
    {
        object TypeValue { get; }

        string SubType { get; }
    }
}

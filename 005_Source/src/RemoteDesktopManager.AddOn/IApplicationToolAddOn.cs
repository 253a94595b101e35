namespace RemoteDesktopManager.AddOn
{
    /// <summary>
    /// An add-on that adds an application tool.
    /// </summary>
    public interface IApplicationToolAddOn : IAddOn
    {
    }
}

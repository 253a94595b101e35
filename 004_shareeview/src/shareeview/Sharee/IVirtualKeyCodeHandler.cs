namespace WaykView
{
    /// <summary>
    /// A viewer that takes keys as Windows virtual key codes.
    /// </summary>
    public interface IVirtualKeyCodeHandler
    {
    }
}

using System;

namespace WaykView
{
    /// <summary>
    /// Mouse buttons of a pointer event.
    /// </summary>
    [Flags]
    public enum MouseButtons
    {
        Left = 1,
        Right = 2,
        Middle = 4
    }
}

namespace Daldevel.Wayk.Native
{
    /// <summary>
    /// Mouse button flags of a mouse event.
    /// </summary>
    public enum NowInputMouseFlags
    {
        NOW_INPUT_MOUSE_MOUSE1 = 0x01,
        NOW_INPUT_MOUSE_MOUSE2 = 0x02,
        NOW_INPUT_MOUSE_MOUSE3 = 0x04
    }
}

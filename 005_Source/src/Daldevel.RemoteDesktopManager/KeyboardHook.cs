namespace Daldevel.RemoteDesktopManager
{
    public enum KeyboardHook
    {
        OnLocalMachine,
        OnRemoteMachine,
        InFullScreenMode
    }
}

namespace Daldevel.RemoteDesktopManager
{
    public enum SoundHook
    {
        OnLocalMachine,
        OnRemoteMachine,
        DoNotPlay
    }
}

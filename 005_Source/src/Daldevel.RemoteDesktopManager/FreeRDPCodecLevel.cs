namespace Daldevel.RemoteDesktopManager
{
    /// <summary>
    /// The codec quality FreeRDP sessions ask for.
    /// </summary>
    public enum FreeRDPCodecLevel
    {
        High = 7
    }
}

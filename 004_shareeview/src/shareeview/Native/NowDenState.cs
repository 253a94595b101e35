namespace Daldevel.Wayk.Native
{
    /// <summary>
    /// State of the Wayk Den client (fnDenClientOnStateChange).
    /// </summary>
    public enum NowDenState
    {
    }
}

namespace Daldevel.Wayk.Native
{
    /// <summary>
    /// State of a sharee connection (NowSharee_GetState).
    /// </summary>
    public enum NowState
    {
        NOW_AUTHENTICATING = 2,
        NOW_FAILED = 5
    }
}

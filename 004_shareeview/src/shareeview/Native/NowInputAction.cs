namespace Daldevel.Wayk.Native
{
    /// <summary>
    /// Input action, by its code in the peer's capabilities (NowCapabilities_GetInputActionDef).
    /// </summary>
    public enum NowInputAction
    {
    }
}

namespace Daldevel.Wayk.Native
{
    /// <summary>
    /// Image quality mode of the session settings.
    /// </summary>
    public enum NowQualityMode
    {
    }
}

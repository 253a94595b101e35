namespace Daldevel.Wayk.Native
{
    /// <summary>
    /// Authentication type (NowAuth_SetType): the viewer passes the number from its settings.
    /// </summary>
    public enum NowAuthType
    {
    }
}

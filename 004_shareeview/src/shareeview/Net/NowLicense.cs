namespace Daldevel.Wayk.Net
{
    /// <summary>
    /// The product licence of the native core. The viewer only creates it; the licence itself is loaded by
    /// NowApp.LoadLicense.
    /// </summary>
    public class NowLicense
    {
    }
}

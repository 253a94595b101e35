namespace Daldevel.RemoteDesktopManager
{
    /// <summary>
    /// An Amazon Web Services region (the number is kept in the options).
    /// </summary>
    public enum AmazonRegionEndpoint
    {
        USEast1 = 16,
        USWest1 = 17
    }
}

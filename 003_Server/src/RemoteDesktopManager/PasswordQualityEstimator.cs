namespace Daldevel.RemoteDesktopManager
{
    public class PasswordQualityEstimator
    {
    }
}

namespace Daldevel.RemoteDesktopManager
{
    public class PasswordQualityEstimator
    {
        /// <summary>
        /// The strength score of the password, 0 (very weak) to 4 (very strong).
        /// </summary>
        public int Score { get; set; }
    }
}

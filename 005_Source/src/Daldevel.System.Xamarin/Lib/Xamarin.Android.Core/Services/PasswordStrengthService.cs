/*
 * Forwards password quality lookups to PasswordStrengthManager, mapping either a numeric score or
 * a PasswordQualityEstimator value to a quality level, a Color or a display text. Each overload
 * passes its argument through unchanged and holds no state, so valid ranges and out-of-range
 * scores are handled only by the manager.
 */
using RemoteDesktopManager.AddOn.Common;
using Daldevel.RemoteDesktopManager;
using Core.Platform;
using Daldevel.Drawing;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Services
{
    public class PasswordStrengthService : IPasswordStrengthService
    {
        /// <summary>
        /// The returned estimator can be fed to the other overloads that take one.
        /// </summary>
        public PasswordQualityEstimator GetQuality(int score)
        {
            return PasswordStrengthManager.GetQuality(score);
        }

        public Color GetQualityColor(int score)
        {
            return PasswordStrengthManager.GetQualityColor(score);
        }

        public Color GetQualityColor(PasswordQualityEstimator passwordQuality)
        {
            return PasswordStrengthManager.GetQualityColor(passwordQuality);
        }

        public string GetQualityText(int score)
        {
            return PasswordStrengthManager.GetQualityText(score);
        }

        public string GetQualityText(PasswordQualityEstimator passwordQuality)
        {
            return PasswordStrengthManager.GetQualityText(passwordQuality);
        }

        public string ServiceName => AddOnConstants.ServiceNamePasswordStrengthService;
    }
}

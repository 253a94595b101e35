using System;
using Daldevel.Drawing;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// The quality of a password from its strength score, 0 (very weak) to 4 (very strong), with its text and color.
    /// </summary>
    public static class PasswordStrengthManager
    {
        private static readonly string[] QualityTexts = { "Very weak", "Weak", "Medium", "Strong", "Very strong" };

        private static readonly Color[] QualityColors =
        {
            Color.FromRgb(0xD3, 0x2F, 0x2F),
            Color.FromRgb(0xF5, 0x7C, 0x00),
            Color.FromRgb(0xFB, 0xC0, 0x2D),
            Color.FromRgb(0x7C, 0xB3, 0x42),
            Color.FromRgb(0x38, 0x8E, 0x3C)
        };

        public static PasswordQualityEstimator GetQuality(int score)
        {
            return new PasswordQualityEstimator { Score = ToLevel(score) };
        }

        public static Color GetQualityColor(int score)
        {
            return QualityColors[ToLevel(score)];
        }

        public static Color GetQualityColor(PasswordQualityEstimator passwordQuality)
        {
            return GetQualityColor(passwordQuality.Score);
        }

        public static string GetQualityText(int score)
        {
            return QualityTexts[ToLevel(score)];
        }

        public static string GetQualityText(PasswordQualityEstimator passwordQuality)
        {
            return GetQualityText(passwordQuality.Score);
        }

        private static int ToLevel(int score)
        {
            return Math.Max(0, Math.Min(QualityTexts.Length - 1, score));
        }
    }
}

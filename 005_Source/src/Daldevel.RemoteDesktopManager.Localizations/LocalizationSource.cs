using System.Collections.Generic;
using System.Globalization;
using System.Resources;
using System.Text.RegularExpressions;

namespace Daldevel.RemoteDesktopManager.Localizations
{
    /// <summary>
    /// Translations of the application texts, read from the registered resource managers (the first one holding a
    /// code wins) in the culture asked for.
    /// </summary>
    public class LocalizationSource
    {
        private readonly List<ResourceManager> resourceManagers = new List<ResourceManager>();
        private readonly object syncRoot = new object();

        /// <summary>The source the application translates with.</summary>
        public static LocalizationSource Default { get; set; }

        /// <summary>Set on a development computer, where missing translations are reported.</summary>
        public static bool IsDevelopmentComputer { get; set; }

        public void RegisterResourceManager(ResourceManager resourceManager)
        {
            if (resourceManager == null)
                return;

            lock (syncRoot)
            {
                if (!resourceManagers.Contains(resourceManager))
                    resourceManagers.Add(resourceManager);
            }
        }

        /// <summary>Translation of the code in the current UI culture, the code itself when there is none.</summary>
        public string GetTranslation(string code)
        {
            return GetTranslationWithNull(code) ?? code;
        }

        public string GetTranslationWithNull(string code)
        {
            return GetTranslationWithNull(code, CultureInfo.CurrentUICulture);
        }

        /// <summary>Translation of the code in the culture, null when no resource manager holds it.</summary>
        public virtual string GetTranslationWithNull(string code, CultureInfo cultureInfo)
        {
            if (string.IsNullOrEmpty(code))
                return null;

            ResourceManager[] managers;
            lock (syncRoot)
            {
                managers = resourceManagers.ToArray();
            }

            foreach (ResourceManager manager in managers)
            {
                string text;
                try
                {
                    text = manager.GetString(code, cultureInfo ?? CultureInfo.CurrentUICulture);
                }
                catch (MissingManifestResourceException)
                {
                    text = null;
                }

                if (text != null)
                    return text;
            }

            return null;
        }

        /// <summary>A control is translated when it is there to be translated.</summary>
        protected bool CanTranslateControl(IControlWrapper control)
        {
            return control != null && control.Control != null;
        }

        /// <summary>
        /// The code a numbered control name (lblName2) falls back to when it has no translation of its own (lblName);
        /// null when there is no such translation.
        /// </summary>
        public static string GetFallbackCode(string code)
        {
            if (string.IsNullOrEmpty(code) || Default == null)
                return null;

            string fallback = Regex.Replace(code, @"\d+$", string.Empty);
            if (fallback == code || fallback.Length == 0)
                return null;

            return Default.GetTranslationWithNull(fallback) != null ? fallback : null;
        }
    }
}

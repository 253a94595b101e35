namespace Daldevel.RemoteDesktopManager.Localizations
{
    /// <summary>
    /// A control found without translation: its name (the translation code) and the text it shows.
    /// </summary>
    public class TranslationErrorItem
    {
        public TranslationErrorItem(string controlName, string defaultText)
        {
            ControlName = controlName;
            DefaultText = defaultText;
        }

        public string ControlName { get; set; }

        public string DefaultText { get; private set; }
    }
}

/*
 * Represents a translation error item that also records a control's type and parent, both set by
 * the constructor and changeable later through plain properties.
 */
using Daldevel.RemoteDesktopManager.Localizations;

namespace Daldevel.RemoteDesktopManager.Managers
{
    public class AndroidTranslationErrorItem : TranslationErrorItem
    {
        private string _controlType;
        private string _parent;

        /// <summary>
        /// The base receives controlName for both of its arguments, so neither takes a separate
        /// value.
        /// </summary>
        public AndroidTranslationErrorItem(string controlName, string controlType, string parent) : base(controlName, controlName)
        {
            ControlType = controlType;
            Parent = parent;
        }

        public string ControlType
        {
            get { return _controlType; }
            set { _controlType = value; }
        }

        public string Parent
        {
            get { return _parent; }
            set { _parent = value; }
        }
    }
}

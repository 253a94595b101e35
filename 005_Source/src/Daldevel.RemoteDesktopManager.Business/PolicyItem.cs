namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// One group policy setting and its value, for display.
    /// </summary>
    public class PolicyItem
    {
        public PolicyItem(string name, bool value)
        {
            this.Name = name;
            this.Value = value;
            this.NameFormatted = name;
        }

        public string Name { get; }

        /// <summary>
        /// The name shown to the user (the policy's description when it has one).
        /// </summary>
        public string NameFormatted { get; set; }

        public bool Value { get; }
    }
}

namespace WaykSharee
{
    /// <summary>
    /// What the application sets for a Wayk Now connection: the peer (an id, or a host name and port), the
    /// authentication (AuthType 0 or 2: password, 1: prompt for permission with a friendly name and text and an answer,
    /// 8: user name and password; AuthTimeout in seconds), the Wayk Den, the language and the session's quality.
    /// </summary>
    public class WaykShareeSettings
    {
        // ==================================================
        // Properties
        // ==================================================
        public string Answer { get; set; }
        public int AuthTimeout { get; set; }
        public int AuthType { get; set; }
        public string DenAddress { get; set; }
        public string FriendlyName { get; set; }
        public string FriendlyText { get; set; }
        public string Hostname { get; set; }
        public string Language { get; set; }
        public string Password { get; set; }
        public int Port { get; set; }
        public bool PreferRelay { get; set; }
        public int QualityMode { get; set; }
        public bool UseWaykDen { get; set; }
        public string Username { get; set; }
    }
}

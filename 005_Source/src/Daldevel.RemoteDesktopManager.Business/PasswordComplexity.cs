namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// The rules a password must follow: a minimum length and minimum counts of each kind of character.
    /// </summary>
    public class PasswordComplexity
    {
        public string ID { get; set; }

        public string Name { get; set; }

        public int MinLength { get; set; }

        public int MinLowerCase { get; set; }

        public int MinUpperCase { get; set; }

        public int MinDigits { get; set; }

        public int MinSpecialChars { get; set; }
    }
}

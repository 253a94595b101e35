namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// A password template: the length of the passwords it makes and the least of each kind of character in them.
    /// </summary>
    public class PasswordConfiguration
    {
        public int Length { get; set; }

        public int MinLowerCase { get; set; }

        public int MinUpperCase { get; set; }

        public int MinDigits { get; set; }

        public int MinSpecialChars { get; set; }
    }
}

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// A password template: the length of the passwords it makes and the least of each kind of character in them. A new
    /// one (the password generator's, which the "Default" complexity follows) asks for 12 characters with one of each kind.
    /// </summary>
    public class PasswordConfiguration
    {
        public int Length { get; set; } = 12;

        public int MinLowerCase { get; set; } = 1;

        public int MinUpperCase { get; set; } = 1;

        public int MinDigits { get; set; } = 1;

        public int MinSpecialChars { get; set; } = 1;
    }
}

namespace Daldevel.RemoteDesktopManager
{
    public enum UserEntityPasswordFormat
    {
        MD5 = 0,
        Md5 = MD5,
        Standart = 1,
        Pbkdf2 = Standart,
        PBKDF2 = Pbkdf2,
        Sha256 = 2
    }
}

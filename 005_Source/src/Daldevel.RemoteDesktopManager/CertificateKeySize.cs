namespace Daldevel.RemoteDesktopManager
{
    public enum CertificateKeySize
    {
        _512 = 0,
        _1024 = 1,
        _2048 = 2,
        _4096 = 3,
        Key4096 = _4096,
        _8192 = 4,
        _768 = 5
    }
}

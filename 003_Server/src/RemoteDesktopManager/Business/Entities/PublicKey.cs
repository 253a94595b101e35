namespace Daldevel.RemoteDesktopManager.Business.Entities
{
    public class PublicKey
    {
        public string Exponent { get; set; }

        public string Modulus { get; set; }
    }
}

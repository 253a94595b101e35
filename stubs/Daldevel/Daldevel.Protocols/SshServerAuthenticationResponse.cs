namespace Daldevel.Protocols
{
    public enum SshServerAuthenticationResponse
    {
        Drop,
        DoNotConnect,
        Ask,
        Continue,
        Accept,
        AcceptOnce
    }
}

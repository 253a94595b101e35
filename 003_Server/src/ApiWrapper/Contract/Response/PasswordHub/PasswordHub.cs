namespace Daldevel.Server.ApiWrapper.Contract.Response.PasswordHub
{
    public class PasswordHub
    {
    }
}

namespace Daldevel.TrueKeyManagement
{
    public interface IHttpClient
    {
        // Posts a JSON body and returns the JSON that answers it, error answers included.
        string Post(string url, string json);
    }
}

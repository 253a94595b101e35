using System.IO;
using System.Net;
using System.Text;

namespace Daldevel.TrueKeyManagement
{
    public class HttpClient : IHttpClient
    {
        public string Post(string url, string json)
        {
            using (var client = new WebClient())
            {
                client.Encoding = Encoding.UTF8;
                client.Headers[HttpRequestHeader.ContentType] = "application/json";

                try
                {
                    return client.UploadString(url, json);
                }
                catch (WebException exception) when (exception.Response != null)
                {
                    using (var reader = new StreamReader(exception.Response.GetResponseStream(), Encoding.UTF8))
                    {
                        return reader.ReadToEnd();
                    }
                }
            }
        }
    }
}

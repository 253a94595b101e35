// Stand-in for the LastPass client library's client description (the library is not available).
namespace Daldevel.LastPassManagement
{
    /// <summary>
    /// Describes this client to LastPass: its platform, a stable ID, a name and whether the device is trusted.
    /// </summary>
    public class ClientInfo
    {
        public ClientInfo(Platform platform, string id, string description, bool trusted)
        {
            this.Platform = platform;
            this.Id = id;
            this.Description = description;
            this.Trusted = trusted;
        }

        public string Description { get; }

        public string Id { get; }

        public Platform Platform { get; }

        public bool Trusted { get; }
    }
}

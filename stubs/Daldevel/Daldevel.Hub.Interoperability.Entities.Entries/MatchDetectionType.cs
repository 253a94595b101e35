// Stand-in for the Hub interoperability library (not available): the entry data sent to a Hub vault.
namespace Daldevel.Hub.Interoperability.Entities.Entries
{
    /// <summary>
    /// How the browser extension matches the address of a website entry.
    /// </summary>
    public enum MatchDetectionType
    {
        BaseDomain,
        ExactHost
    }
}

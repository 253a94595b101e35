/*
 * Holds one mutable domain name shared by every caller in the assembly.
 */
namespace Daldevel.Server.ApiWrapper
{
    internal static class WrapperHelper
    {
        public static string DomainName { get; set; }
    }
}

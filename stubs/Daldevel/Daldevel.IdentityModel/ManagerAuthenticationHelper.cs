// Stand-in for the maker's identity library (not available): where the vendor's OpenID Connect sign-in service is.
namespace Daldevel.IdentityModel
{
    public static class ManagerAuthenticationHelper
    {
        /// <summary>
        /// The authority (issuer) of the sign-in service; its discovery document is read under it. A setting, so that
        /// another OpenID Connect server can stand in.
        /// </summary>
        public static string Authority { get; set; } = "https://login.vendor.example";
    }
}

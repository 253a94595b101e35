namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// The stored settings of the first version of the shared password security provider.
    /// </summary>
    public class SharedPasswordSecurityProviderConfigurationLegacy
    {
    }
}

namespace Daldevel.RemoteDesktopManager.Business.Entities
{
    /// <summary>
    /// The kind of event an e-mail subscription is for.
    /// </summary>
    public enum EventSubscriptionType
    {
    }
}

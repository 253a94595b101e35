namespace Daldevel.RemoteDesktopManager.Business.Entities
{
    /// <summary>
    /// What a subscription is for and what saving it does.
    /// </summary>
    public partial class SubscriptionEntity
    {
        public EventSubscriptionType EventSubscriptionType { get; set; }

        public SaveMode SaveMode { get; set; }
    }
}

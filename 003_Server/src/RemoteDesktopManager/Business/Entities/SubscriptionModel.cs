using Newtonsoft.Json;

namespace Daldevel.RemoteDesktopManager.Business.Entities
{
    public class SubscriptionModel
    {
        public string Entity { get; set; }

        public static SubscriptionModel FromEntity(SubscriptionEntity entity, JsonSerializerSettings settings)
        {
            return new SubscriptionModel { Entity = JsonConvert.SerializeObject(entity, settings) };
        }

        public static SubscriptionEntity ToEntity(SubscriptionModel model, JsonSerializerSettings settings)
        {
            return JsonConvert.DeserializeObject<SubscriptionEntity>(model.Entity, settings);
        }
    }
}

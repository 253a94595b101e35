// Stand-in for the analytics client library (not available): holds the event data the application hands to it.
namespace Daldevel.Analytics.EventInfos.System
{
    public class AndroidDeviceEventInfo
    {
        public AndroidDeviceEventInfo(string manufacturer, string model, string product, string[] supportedAbis)
        {
            this.Manufacturer = manufacturer;
            this.Model = model;
            this.Product = product;
            this.SupportedAbis = supportedAbis;
        }

        public string Manufacturer { get; }

        public string Model { get; }

        public string Product { get; }

        public string[] SupportedAbis { get; }
    }
}

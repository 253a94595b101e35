using Android.Content;

namespace Services.Android.Helpers
{
    /// <summary>
    /// Tells the other parts of the application, by an Android broadcast, that something happened (a session opened, ...).
    /// </summary>
    public static class BroadcastManagerUtils
    {
        public static void SendBroadcast(string category, string action)
        {
            var intent = new Intent(action);
            intent.AddCategory(category);
            global::Android.App.Application.Context.SendBroadcast(intent);
        }
    }
}

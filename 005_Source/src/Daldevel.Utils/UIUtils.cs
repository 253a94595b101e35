using Android.Content;
using Android.Widget;

namespace Daldevel.Utils
{
    /// <summary>
    /// User interface helpers.
    /// </summary>
    public static class UIUtils
    {
        public static void ShowToast(Context context, string message, ToastLength length)
        {
            Toast.MakeText(context, message, length).Show();
        }
    }
}

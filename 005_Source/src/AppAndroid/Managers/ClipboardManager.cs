/*
 * Wraps the Android system clipboard for plain text: checking for content, reading, writing, and
 * writing with a timed clear. Each clipboard access runs through
 * ApplicationUtils.RunOnUIThreadNoActivity and fetches the clipboard service from the application
 * context. CopySecure builds on Copy and GetText, and sets CurrentClearClipboardDelay to report
 * the pending clear.
 */
using System;
using System.Text;
using System.Threading;
using Android.Content;
using Android.App;
using Android.OS;
using Android.Widget;
using Daldevel.RemoteDesktopManager.Properties;
using Daldevel.Utils;
using Daldevel.Utils.Android;
using static Daldevel.RemoteDesktopManager.Kernel;

namespace Daldevel.RemoteDesktopManager.Managers
{
    public static class ClipboardManager
    {
        /// <summary>
        /// Seconds of the clear scheduled by CopySecure; -1 when none is pending, set at startup
        /// and again when the timer fires.
        /// </summary>
        public static int CurrentClearClipboardDelay { get; private set; }

        /// <summary>
        /// Read from the options on every access, so a changed setting applies to the next
        /// CopySecure.
        /// </summary>
        public static int DefaultClearClipboardDelay
        {
            get { return OptionManager.Options.ClearClipboardDelay; }
        }

        static ClipboardManager()
        {
            CurrentClearClipboardDelay = -1;
        }


        public static bool CanPaste
        {
            get
            {
                try
                {
                    var retVal = false;
                    ApplicationUtils.RunOnUIThreadNoActivity(() =>
                    {
                        var clipboard = (Android.Content.ClipboardManager)Application.Context.ApplicationContext.GetSystemService(Context.ClipboardService);
                        // The getter returns retVal after the call; an exception is logged and
                        // yields false.
                        retVal = clipboard.HasPrimaryClip;
                    });

                    return retVal;
                }
                catch (Exception ex)
                {
                    LogService.LogDebug(ex);
                }

                return false;
            }
        }

        public static bool Copy(string value, bool showEmptyMessage = false)
        {
            // Null and empty values never reach the clipboard; the toast appears only when the
            // caller asks for it.
            if (string.IsNullOrEmpty(value))
            {
                if (showEmptyMessage)
                {
                    UIUtils.ShowToast(Daldevel.Utils.Android.ApplicationUtils.CurrentActivity, MsgResources.NothingToCopyToTtheClipboard, ToastLength.Long);
                }
                return false;
            }

            // Size is counted as UTF-16 bytes, two per ordinary character: 524,288 characters give
            // 1,048,576 bytes and are refused, while 524,287 pass.
            if (Encoding.Unicode.GetByteCount(value) >= 1024 * 1024)
            {
                UIUtils.ShowToast(Daldevel.Utils.Android.ApplicationUtils.CurrentActivity, MsgResources.UnableToCopyToTheDeviceClipboardTheDataExceedsOneMb, ToastLength.Long);

                return false;
            }
                        
            // Copy returns whatever RunOnUIThreadNoActivity returns.
            return ApplicationUtils.RunOnUIThreadNoActivity(() =>
            {
                var clipboard = (Android.Content.ClipboardManager)Application.Context.ApplicationContext.GetSystemService(Context.ClipboardService);
                var clip = ClipData.NewPlainText("Text", value);
                clipboard.PrimaryClip = clip;
            });
        }

        /// <summary>
        /// Copies like <see cref="Copy"/>, then clears the clipboard after the delay of the options (in seconds) if it
        /// still holds the value.
        /// </summary>
        public static bool CopySecure(string value)
        {
            if (!Copy(value))
            {
                return false;
            }

            // With a delay of zero or less no clear is scheduled, and CurrentClearClipboardDelay
            // keeps that value rather than -1.
            CurrentClearClipboardDelay = DefaultClearClipboardDelay;
            if (CurrentClearClipboardDelay > 0)
            {
                Timer timer = null;
                // The period Timeout.Infinite makes the timer fire once, and the due time is in
                // milliseconds, so a 30 second option gives 30000. The callback disposes the timer
                // through the captured variable.
                timer = new Timer(state =>
                {
                    timer.Dispose();
                    CurrentClearClipboardDelay = -1;
                    // The clipboard is cleared only if it still holds exactly the copied value, so
                    // text copied afterwards is left in place.
                    if (GetText() == value)
                    {
                        ApplicationUtils.RunOnUIThreadNoActivity(() =>
                        {
                            var clipboard = (Android.Content.ClipboardManager)Application.Context.ApplicationContext.GetSystemService(Context.ClipboardService);
                            clipboard.PrimaryClip = ClipData.NewPlainText("Text", string.Empty);
                        });
                    }
                }, null, CurrentClearClipboardDelay * 1000, Timeout.Infinite);
            }

            return true;
        }


        public static string GetText()
        {
            try
            {
                string result = string.Empty;

                // The wait event makes GetText block until the UI-thread action has read the clip,
                // so result is set before it is returned.
                var waitEvent = new ManualResetEvent(false);

                ApplicationUtils.RunOnUIThreadNoActivity(() =>
                {
                    var clipboard = (Android.Content.ClipboardManager)Application.Context.ApplicationContext.GetSystemService(Context.ClipboardService);

                    if (clipboard.HasPrimaryClip)
                    {
                        // Only the first item's text is read; the result is empty without a
                        // primary clip and null after an exception.
                        ClipData.Item item = clipboard.PrimaryClip.GetItemAt(0);
                        result = item.Text;
                    }
                    waitEvent.Set();
                });
                waitEvent.WaitOne();

                return result;
            }
            catch (Exception ex)
            {
                LogService.LogDebug(ex);
            }

            return null;
        }

        public static bool SetText(string text)
        {
            // Same as Copy, without the toast for empty text.
            return Copy(text);
        }
    }
}

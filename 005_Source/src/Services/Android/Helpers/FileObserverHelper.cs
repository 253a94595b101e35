/*
 * Wraps Android's FileObserver so that file-system events at a watched path reach subscribers
 * through a .NET event, with no subclass needed.
 */
using Android.OS;

namespace Services.Android.Helpers
{
    public class FileObserverHelper : FileObserver
    {
        public delegate void OnFileEventHandler(FileObserverEvents e, string path);
        public event OnFileEventHandler OnFileEvent;

        public FileObserverHelper(System.IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        public FileObserverHelper(string path) : base(path)
        {
        }

        public FileObserverHelper(string path, FileObserverEvents mask) : base(path, mask)
        {
        }

        public override void OnEvent(FileObserverEvents e, string path)
        {
            // The null-conditional invoke drops events when no handler is subscribed.
            OnFileEvent?.Invoke(e, path);
        }
    }
}

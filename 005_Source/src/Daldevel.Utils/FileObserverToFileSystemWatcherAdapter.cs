using System;
using System.IO;
using Android.OS;
using Services.Android.Helpers;

namespace Daldevel.Utils
{
    /// <summary>
    /// The part of <see cref="FileSystemWatcher"/> that the data sources use, on top of Android's file observer: raises
    /// <see cref="Changed"/> when a file of <see cref="Path"/> that matches <see cref="Filter"/> is written.
    /// </summary>
    public class FileObserverToFileSystemWatcherAdapter
    {
        private FileObserverHelper observer;

        public event FileSystemEventHandler Changed;

        public bool EnableRaisingEvents
        {
            get
            {
                return this.observer != null;
            }

            set
            {
                if (value == this.EnableRaisingEvents)
                {
                    return;
                }

                if (value)
                {
                    this.StartObserver();
                }
                else
                {
                    this.StopObserver();
                }
            }
        }

        public string Filter { get; set; } = "*.*";

        public NotifyFilters NotifyFilter { get; set; } = NotifyFilters.LastWrite | NotifyFilters.FileName | NotifyFilters.DirectoryName;

        public string Path { get; set; }

        private void OnFileEvent(FileObserverEvents e, string name)
        {
            if (e != FileObserverEvents.Modify || string.IsNullOrEmpty(name) || !this.Matches(name))
            {
                return;
            }

            this.Changed?.Invoke(this, new FileSystemEventArgs(WatcherChangeTypes.Changed, this.Path, name));
        }

        private bool Matches(string name)
        {
            string filter = this.Filter;
            if (string.IsNullOrEmpty(filter) || filter == "*" || filter == "*.*")
            {
                return true;
            }

            if (filter.StartsWith("*.", StringComparison.Ordinal))
            {
                return name.EndsWith(filter.Substring(1), StringComparison.OrdinalIgnoreCase);
            }

            return string.Equals(name, filter, StringComparison.OrdinalIgnoreCase);
        }

        private void StartObserver()
        {
            if (string.IsNullOrEmpty(this.Path) || !Directory.Exists(this.Path))
            {
                throw new ArgumentException("The folder to watch does not exist: " + this.Path);
            }

            var mask = (FileObserverEvents)0;
            if ((this.NotifyFilter & (NotifyFilters.LastWrite | NotifyFilters.Size)) != 0)
            {
                mask |= FileObserverEvents.Modify;
            }

            this.observer = new FileObserverHelper(this.Path, mask);
            this.observer.OnFileEvent += this.OnFileEvent;
            this.observer.StartWatching();
        }

        private void StopObserver()
        {
            this.observer.StopWatching();
            this.observer.OnFileEvent -= this.OnFileEvent;
            this.observer = null;
        }
    }
}

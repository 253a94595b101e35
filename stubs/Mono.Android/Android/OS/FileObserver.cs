// Stand-in for Mono.Android's Android.OS.FileObserver: watches a file or the entries of a folder with .NET's
// FileSystemWatcher and reports the events of its mask to OnEvent (path relative to the folder; null for the
// watched file itself), on a thread of its own as on Android.
using System;
using System.IO;
using Android.Runtime;

namespace Android.OS
{
	public abstract class FileObserver : Java.Lang.Object
	{
		private readonly FileObserverEvents mask;
		private readonly string path;
		private FileSystemWatcher watcher;

		public FileObserver(IntPtr javaReference, JniHandleOwnership transfer)
			: base(javaReference, transfer)
		{
		}

		public FileObserver(string path)
			: this(path, FileObserverEvents.AllEvents)
		{
		}

		public FileObserver(string path, FileObserverEvents mask)
		{
			this.path = path;
			this.mask = mask;
		}

		public abstract void OnEvent(FileObserverEvents e, string path);

		public void StartWatching()
		{
			if (watcher != null || path == null)
				return;

			bool isFolder = Directory.Exists(path);
			var folder = isFolder ? path : Path.GetDirectoryName(Path.GetFullPath(path));
			if (!Directory.Exists(folder))
				return;

			watcher = isFolder ? new FileSystemWatcher(folder) : new FileSystemWatcher(folder, Path.GetFileName(path));
			Func<string, string> name = entry => isFolder ? entry : null;
			watcher.Changed += (sender, e) => Raise(FileObserverEvents.Modify, name(e.Name));
			watcher.Created += (sender, e) => Raise(FileObserverEvents.Create, name(e.Name));
			watcher.Deleted += (sender, e) => Raise(FileObserverEvents.Delete, name(e.Name));
			watcher.Renamed += (sender, e) =>
			{
				Raise(FileObserverEvents.MovedFrom, name(e.OldName));
				Raise(FileObserverEvents.MovedTo, name(e.Name));
			};
			watcher.EnableRaisingEvents = true;
		}

		public void StopWatching()
		{
			if (watcher == null)
				return;

			watcher.Dispose();
			watcher = null;
		}

		private void Raise(FileObserverEvents e, string entry)
		{
			if ((mask & e) != 0)
				OnEvent(e, entry);
		}
	}
}

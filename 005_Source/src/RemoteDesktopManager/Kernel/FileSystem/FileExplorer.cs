/*
 * Lists and classifies entries on the device file system for a file browser. GetFilesList reads a
 * directory, falling back to the public external storage root, and keeps only what IsVisible
 * accepts. Failures are logged, shown to the user as a toast and reported as null. The other
 * helpers each answer one question: whether storage is mounted, whether a directory can be read,
 * and whether an entry is a directory, a file or visible.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Android;
using Android.Content;
using Android.OS;
using Android.Runtime;
using static Daldevel.RemoteDesktopManager.Kernel;
using Environment = Android.OS.Environment;
using Daldevel.Utils.Android;

namespace Daldevel.RemoteDesktopManager.Business
{
    public static class FileExplorer
    {

        /// <summary>
        /// These paths are resolved once, when the class is first used, so the Android application
        /// context must already exist at that moment.
        /// </summary>
        public static readonly string ApplicationDataRoot = global::Android.App.Application.Context.FilesDir.AbsolutePath;
        public static readonly string PublicDirectoryDownload = Environment.GetExternalStoragePublicDirectory(Environment.DirectoryDownloads).AbsolutePath;
        public static readonly string PublicDirectoryRoot = Environment.GetExternalStoragePublicDirectory("").AbsolutePath;


        public static FileSystemInfo[] GetFilesList(string directory)
        {
            if (string.IsNullOrEmpty(directory))
                directory = PublicDirectoryRoot;

            IList<FileSystemInfo> files = new List<FileSystemInfo>();
            try
            {
                foreach (FileSystemInfo fileSystemEntry in new DirectoryInfo(directory).GetFileSystemInfos().Where(IsVisible))
                    files.Add(fileSystemEntry);
            }
            catch (Exception ex)
            {
                // On any failure, such as a missing or unreadable directory, the error is logged
                // and shown. The method then returns null rather than an empty array, so callers
                // must tell an empty folder from a failed listing.
                LogService.LogSilentError("#GetFilesList " + directory);
                LogService.LogSilentError(ex);
                Daldevel.Utils.UIUtils.ShowToast(ApplicationUtils.CurrentActivity, ex.Message, global::Android.Widget.ToastLength.Long);
                return null;
            }

            return files.ToArray();
        }

        /// <summary>
        /// Return if external storage is readable and writable
        /// https://developer.android.com/reference/android/os/Environment#getExternalStorageState()
        /// </summary>
        public static bool IsExternalStorageWritable()
        {
            var state = global::Android.OS.Environment.ExternalStorageState;
            // Only the fully mounted read-write state counts; a read-only mount and every other
            // state give false.
            if (global::Android.OS.Environment.MediaMounted.Equals(state))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Return True if the directory can be accessible by app
        /// </summary>
        public static bool IsAccessible(string directory)
        {
            try
            {
                // Readability is tested by actually listing the directory. Any exception,
                // including one raised for a null or empty path, means false.
                new DirectoryInfo(directory).GetFileSystemInfos();
            }
            catch (Exception ex)
            {
                return false;
            }

            return true;
        }

        public static bool IsDirectory(FileSystemInfo fileSystemInfo)
        {
            if (fileSystemInfo == null)
            {
                return false;
            }

            return (fileSystemInfo.Attributes & FileAttributes.Directory) == FileAttributes.Directory;
        }

        public static bool IsFile(FileSystemInfo fileSystemInfo)
        {
            // Null, nonexistent and directory entries are all rejected, so true means an existing
            // non-directory entry.
            if (fileSystemInfo == null || fileSystemInfo.Exists == false || IsDirectory(fileSystemInfo))
            {
                return false;
            }

            return !IsDirectory(fileSystemInfo);
        }

        /// <summary>
        /// Returns if the file or is visible or not
        /// </summary>
        public static bool IsVisible(FileSystemInfo fileSystemInfo)
        {
            if (fileSystemInfo == null)
            {
                return false;
            }

            // An entry is hidden only when it carries both System and Hidden. For example, Hidden
            // alone leaves it visible, while Hidden plus System filters it out of GetFilesList.
            return (fileSystemInfo.Attributes & (FileAttributes.System | FileAttributes.Hidden)) != (FileAttributes.System | FileAttributes.Hidden);
        }

    }
}

using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace Daldevel.Utils
{
    /// <summary>
    /// File and path helpers.
    /// </summary>
    public static class FileUtils
    {
        private static readonly string[] SizeUnits = { "KB", "MB", "GB", "TB" };

        // The characters refused by any of the platforms the files are shared with.
        private static readonly char[] InvalidPathChars = Path.GetInvalidPathChars().Concat("\"<>|").Concat(Enumerable.Range(0, 32).Select(i => (char)i)).Distinct().ToArray();
        private static readonly char[] InvalidFileNameChars = Path.GetInvalidFileNameChars().Concat(InvalidPathChars).Concat(":*?\\/").Distinct().ToArray();

        /// <summary>
        /// Joins path parts; a part starting with a separator is still appended to the previous one.
        /// </summary>
        public static string Combine(string path1, string path2)
        {
            if (string.IsNullOrEmpty(path1))
            {
                return path2 ?? string.Empty;
            }

            if (string.IsNullOrEmpty(path2))
            {
                return path1;
            }

            return Path.Combine(path1, path2.TrimStart(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar));
        }

        public static string Combine(string path1, string path2, string path3)
        {
            return Combine(Combine(path1, path2), path3);
        }

        /// <summary>
        /// Creates the directory (and its parents) when it does not exist.
        /// </summary>
        public static void CreateDirectory(string directory)
        {
            if (!string.IsNullOrEmpty(directory) && !Directory.Exists(directory))
            {
                Directory.CreateDirectory(directory);
            }
        }

        /// <summary>
        /// Deletes the files of a directory that match the mask.
        /// </summary>
        public static void DeleteFiles(string directory, string searchPattern, bool recursive)
        {
            if (string.IsNullOrEmpty(directory) || !Directory.Exists(directory))
            {
                return;
            }

            var files = Directory.GetFiles(directory, string.IsNullOrEmpty(searchPattern) ? "*" : searchPattern, recursive ? SearchOption.AllDirectories : SearchOption.TopDirectoryOnly);
            foreach (var file in files)
            {
                SetFileReadOnly(file, false);
                File.Delete(file);
            }
        }

        /// <summary>
        /// Returns whether the file exists and is not empty.
        /// </summary>
        public static bool FileIsValid(string fileName)
        {
            return !string.IsNullOrEmpty(fileName) && File.Exists(fileName) && new FileInfo(fileName).Length > 0;
        }

        public static string GetDirectoryName(string path)
        {
            return string.IsNullOrEmpty(path) ? string.Empty : Path.GetDirectoryName(path);
        }

        /// <summary>
        /// Returns a size for display: "512 bytes", "~1.5 MB".
        /// </summary>
        public static string GetDisplayFileSize(long size)
        {
            if (Math.Abs(size) < 1024)
            {
                return size.ToString(CultureInfo.CurrentCulture) + " bytes";
            }

            double value = size;
            var unit = -1;
            do
            {
                value /= 1024;
                unit++;
            }
            while (Math.Abs(value) >= 1024 && unit < SizeUnits.Length - 1);

            return "~" + value.ToString("0.#", CultureInfo.CurrentCulture) + " " + SizeUnits[unit];
        }

        public static string GetExtension(string path)
        {
            return string.IsNullOrEmpty(path) ? string.Empty : Path.GetExtension(path);
        }

        public static string GetFileName(string path)
        {
            return string.IsNullOrEmpty(path) ? string.Empty : Path.GetFileName(path);
        }

        public static string GetFileNameWithoutExtension(string path)
        {
            return string.IsNullOrEmpty(path) ? string.Empty : Path.GetFileNameWithoutExtension(path);
        }

        /// <summary>
        /// Returns the size of the file in bytes, 0 when it does not exist.
        /// </summary>
        public static long GetFileSize(string fileName)
        {
            return !string.IsNullOrEmpty(fileName) && File.Exists(fileName) ? new FileInfo(fileName).Length : 0;
        }

        /// <summary>
        /// Returns the type name shown for a file: "PDF File", "File folder".
        /// </summary>
        public static string GetFileTypeName(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                return string.Empty;
            }

            if (Directory.Exists(path))
            {
                return "File folder";
            }

            var extension = Path.GetExtension(path).TrimStart('.');
            return string.IsNullOrEmpty(extension) ? "File" : extension.ToUpperInvariant() + " File";
        }

        /// <summary>
        /// Returns the version of an executable or library, null when it has none.
        /// </summary>
        public static string GetFileVersion(string fileName)
        {
            if (string.IsNullOrEmpty(fileName) || !File.Exists(fileName))
            {
                return null;
            }

            return FileVersionInfo.GetVersionInfo(fileName).FileVersion;
        }

        public static string GetFullPath(string fileName)
        {
            return Path.GetFullPath(fileName);
        }

        /// <summary>
        /// Ends the path with a directory separator.
        /// </summary>
        public static string IncludeTraillingSlash(string path)
        {
            if (string.IsNullOrEmpty(path))
            {
                return path;
            }

            var last = path[path.Length - 1];
            if (last == Path.DirectorySeparatorChar || last == Path.AltDirectorySeparatorChar)
            {
                return path;
            }

            return path + (path.IndexOf('/') >= 0 ? '/' : Path.DirectorySeparatorChar);
        }

        public static byte[] ReadAllBytes(string fileName)
        {
            return File.ReadAllBytes(fileName);
        }

        public static string ReadAllText(string fileName)
        {
            return File.ReadAllText(fileName);
        }

        /// <summary>
        /// Writes the text (UTF-8) in the file, creating its directory.
        /// </summary>
        public static void SaveStringToFile(string fileName, string content)
        {
            CreateDirectory(Path.GetDirectoryName(fileName));
            File.WriteAllText(fileName, content ?? string.Empty, new UTF8Encoding(false));
        }

        public static void SetFileReadOnly(string fileName, bool readOnly)
        {
            if (string.IsNullOrEmpty(fileName) || !File.Exists(fileName))
            {
                return;
            }

            var attributes = File.GetAttributes(fileName);
            File.SetAttributes(fileName, readOnly ? attributes | FileAttributes.ReadOnly : attributes & ~FileAttributes.ReadOnly);
        }

        /// <summary>
        /// Removes the characters not allowed in a file name; returns <paramref name="defaultValue"/> when nothing is left.
        /// </summary>
        public static string TrimIllegalChars(string value, string defaultValue)
        {
            var result = TrimIllegalFileChars(value);
            return string.IsNullOrWhiteSpace(result) ? defaultValue : result;
        }

        /// <summary>
        /// Removes the characters not allowed in a file name.
        /// </summary>
        public static string TrimIllegalFileChars(string fileName)
        {
            return Remove(fileName, InvalidFileNameChars);
        }

        /// <summary>
        /// Removes the characters not allowed in a path.
        /// </summary>
        public static string TrimIllegalPathChars(string path)
        {
            return Remove(path, InvalidPathChars);
        }

        private static string Remove(string value, char[] characters)
        {
            if (string.IsNullOrEmpty(value))
            {
                return value;
            }

            return new string(value.Where(c => Array.IndexOf(characters, c) < 0).ToArray());
        }
    }
}

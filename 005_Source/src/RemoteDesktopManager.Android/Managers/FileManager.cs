/*
 * Works out file and directory paths for the Android build: option files, logs, data-source
 * folders, offline databases, playlists, known hosts and extensions. It also offers small helpers
 * for splitting paths, MIME lookup and file-type checks. Nearly every path is rooted in the app's
 * private files directory (Context.FilesDir); temp files and known hosts go under the cache
 * directory instead. Several getters create their directory when read, so reading them touches the
 * disk. Paths tied to the current data source need ConnectionManager.DataSource to be set first.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using static Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Properties;
using File = System.IO.File;
using Process = System.Diagnostics.Process;
using Directory = System.IO.Directory;

namespace Daldevel.RemoteDesktopManager.Managers
{
	/// <summary>
	/// All state is static, so a value assigned through any setter here applies to the whole
	/// process.
	/// </summary>
	public static class FileManager
	{
		/// <summary>
		/// Caches the app data directory; null or empty means it has not been read from the Android
		/// context yet.
		/// </summary>
		private static string _local;
		/// <summary>
		/// Caches the full option file path on its first read. Nothing here clears it, so changing
		/// BaseOptionFileName after that first read does not change CurrentOptionFileName.
		/// </summary>
		private static string _currentOption;
		/// <summary>
		/// Override fields: while null or empty, the matching Base*FileName property falls back to
		/// the value in ApplicationManager.Descriptor.
		/// </summary>
		private static string _baseOptionFileName;
		private static string _baseOptionLayoutFileName;
		private static string _baseOptionExtensionFileName;
		private static string _localSubDirectory;

		public static string ApplicationDirectory
		{
			get
			{
				if (string.IsNullOrEmpty(_local))
				{
					_local = Android.App.Application.Context.ApplicationInfo.DataDir;
				}

				return _local;
			}
		}

		public static string ApplicationSupportDirectory => Android.App.Application.Context.FilesDir.AbsolutePath;

		/// <summary>
		/// Path.ChangeExtension replaces only the last extension, so ".../Ext.xml" becomes
		/// ".../Ext.backup.xml".
		/// </summary>
		public static string BackupOptionExtensionFileName => Path.ChangeExtension(CurrentOptionExtensionFileName, ".backup.xml");

		/// <summary>
		/// For example, ".../Options.cfg" becomes ".../Options.client.backup.xml".
		/// </summary>
		public static string BackupOptionFileName => Path.ChangeExtension(CurrentOptionFileName, ".client.backup.xml");

		public static string BaseOptionExtensionFileName
		{
			get => string.IsNullOrEmpty(_baseOptionExtensionFileName) ? ApplicationManager.Descriptor.OptionExtensionFileName : _baseOptionExtensionFileName;
			set => _baseOptionExtensionFileName = value;
		}

		public static string BaseOptionFileName
		{
			get => string.IsNullOrEmpty(_baseOptionFileName) ? ApplicationManager.Descriptor.OptionFileName : _baseOptionFileName;
			set => _baseOptionFileName = value;
		}

		public static string BaseOptionLayoutFileName
		{
			get => string.IsNullOrEmpty(_baseOptionLayoutFileName) ? ApplicationManager.Descriptor.OptionLayoutFileName : _baseOptionLayoutFileName;
			set => _baseOptionLayoutFileName = value;
		}

		private static string _baseOptionQuickToolbarFileName;

		public static string BaseOptionQuickToolbarFileName
		{
			get => string.IsNullOrEmpty(_baseOptionQuickToolbarFileName) ? ApplicationManager.Descriptor.OptionQuickToolbarFileName : _baseOptionQuickToolbarFileName;
			set => _baseOptionQuickToolbarFileName = value;
		}

		/// <summary>
		/// The configured ApplicationLogPath is used only when it is non-empty and exists on disk
		/// at the moment of the read; otherwise the log goes to the option directory.
		/// DbLogFileName, LogDebugFileName and LogFileName apply the same rule.
		/// </summary>
		public static string ConnectionLogFileName => Utils.FileUtils.Combine(string.IsNullOrEmpty(OptionManager.Options.ApplicationLogPath)
			? CurrentOptionDirectory
			: !Directory.Exists(OptionManager.Options.ApplicationLogPath)
				? CurrentOptionDirectory
				: OptionManager.Options.ApplicationLogPath, "connections.log");

		public static string CurrentDataSourceDirectory => GetDataSourceDirectory(ConnectionManager.DataSource);

		public static string CurrentFavoriteFolderListFileName
		{
			get
			{
				// The guard checks DataSourceManager.DataSource, but the folder is built from
				// ConnectionManager.DataSource through CurrentDataSourceDirectory, which yields
				// null when that one is unset.
				var ds = DataSourceManager.DataSource;
				if (ds == null)
				{
					return string.Empty;
				}

				var path = CurrentDataSourceDirectory;

				if (string.IsNullOrEmpty(path))
				{
					return string.Empty;
				}

				return Utils.FileUtils.Combine(path, "FolderListFavorite");
			}
		}

		/// <summary>
		/// This resolves to the same folder as ApplicationSupportDirectory and
		/// LocalApplicationDirectory.
		/// </summary>
		public static string CurrentOptionDirectory => Android.App.Application.Context.FilesDir.AbsolutePath;

		public static string CurrentOptionExtensionFileName => Utils.FileUtils.Combine(CurrentOptionDirectory, BaseOptionExtensionFileName);

		public static string CurrentOptionFileName
		{
			get
			{
				// Computed once, then served from the cache (see _currentOption).
				if (string.IsNullOrEmpty(_currentOption))
				{
					_currentOption = Utils.FileUtils.Combine(CurrentOptionDirectory, BaseOptionFileName);
				}

				return _currentOption;
			}
		}

		public static string CurrentOptionLayoutFileName => Utils.FileUtils.Combine(CurrentOptionDirectory, BaseOptionLayoutFileName);

		public static string CurrentOptionQuickToolbarFileName => Utils.FileUtils.Combine(CurrentOptionDirectory, BaseOptionQuickToolbarFileName);

		public static string CurrentMruFileName
		{
			get
			{
				// Same two-step guard as CurrentFavoriteFolderListFileName: it returns empty
				// rather than null when either source is missing.
				var ds = DataSourceManager.DataSource;
				if (ds == null)
				{
					return string.Empty;
				}

				var path = CurrentDataSourceDirectory;

				if (string.IsNullOrEmpty(path))
				{
					return string.Empty;
				}

				return Utils.FileUtils.Combine(path, "Mru");
			}
		}

		public static string CurrentPlayListDirectory
		{
			get
			{
				var dataSourceDirectory = CurrentDataSourceDirectory;
				// Returns null, not empty, when there is no current data source. Callers must
				// check for null before combining paths.
				if (string.IsNullOrEmpty(dataSourceDirectory))
				{
					return null;
				}

				var folder = Utils.StringUtils.EnsureTraillingSlash(Path.Combine(dataSourceDirectory, RecordingService.PlaylistFolderName));

				// Creates the playlist folder on first read, inside the data-source folder that
				// GetDataSourceDirectory has already created.
				if (!Directory.Exists(folder))
				{
					Utils.FileUtils.CreateDirectory(folder);
				}

				return folder;
			}
		}
		
		public static string CustomImagePath
		{
			get
			{
				return null;
			}
		}

		/// <summary>
		/// Same path as GetDataSourcesDirectory, but this property does not create the folder.
		/// </summary>
		public static string DataSourceDefaultDirectory => Path.Combine(Android.App.Application.Context.FilesDir.AbsolutePath, "Data");

		public static string DefaultConfigurationFileName => "Default.cfg";

		/// <summary>
		/// Holds the same value as DefaultConfigurationFileName, as a compile-time constant.
		/// </summary>
		public const string DefaultConfigurationBaseName = "Default.cfg";

		/// <summary>
		/// File name used by GetOfflineFileName for the default repository.
		/// </summary>
		public const string OFFLINE_DB = "offline.db";

		/// <summary>
		/// Search pattern used by GetOfflineDataFileNames. It does not match OFFLINE_DB, whose
		/// extension is ".db".
		/// </summary>
		public const string OFFLINE_DB_EXTENSION = ".dLab";

		private const string DataDirectoryName = "Data";

		private static string FullTempDirectory => string.Empty;

		private static string RoamingApplicationDirectory => string.Empty;

		private static string CommonApplicationDirectory => string.Empty;

		private static bool IsRunningOnTerminalServer
		{
			get
			{
				// True only when running under terminal services and on a server OS; either check
				// failing gives false.
				if (Utils.SystemUtils.IsRunningInTerminalServices)
				{
					return Utils.SystemUtils.IsServer;
				}

				return false;
			}
		}

		public static string DefaultImageDirectory => Path.Combine(Android.App.Application.Context.FilesDir.AbsolutePath, "Images");

		public static string DefaultTypeTemplateDirectory
		{
			get
			{
				// Rooted in FileExplorer.ApplicationDataRoot rather than FilesDir. The folder is
				// created if it is missing.
				var result = Utils.StringUtils.EnsureTraillingSlash(FileExplorer.ApplicationDataRoot + Path.DirectorySeparatorChar + "Type" + Path.DirectorySeparatorChar + "Template");

				if (!Directory.Exists(result))
				{
					Utils.FileUtils.CreateDirectory(result);
				}

				return result;
			}
		}

		public static string DefaultExportFileName => "Export" + ApplicationManager.Descriptor.DefaultExtension;

		public static string DefaultLayoutFileName => Utils.FileUtils.Combine(CurrentOptionDirectory, ApplicationManager.Descriptor.DefaultLayoutFileName);

		/// <summary>
		/// The name comes from the executable name. For "App.exe": ChangeExtension gives "App.log",
		/// then ".Db.txt" is appended, giving "App.log.Db.txt".
		/// </summary>
		public static string DbLogFileName => Utils.FileUtils.Combine(string.IsNullOrEmpty(OptionManager.Options.ApplicationLogPath)
			? CurrentOptionDirectory
			: !Directory.Exists(OptionManager.Options.ApplicationLogPath)
				? CurrentOptionDirectory
				: OptionManager.Options.ApplicationLogPath, Path.ChangeExtension(Path.GetFileName(ExecutablePath), ".log") + ".Db.txt");

		/// <summary>
		/// Used here only to derive the log file names from the descriptor's executable name.
		/// </summary>
		public static string ExecutablePath => Path.Combine(Android.App.Application.Context.FilesDir.AbsolutePath, ApplicationManager.Descriptor.ExecutableName);
		/// <summary>
		/// Fallback returned by GetMIMEType for a missing name, a missing extension or an extension
		/// not in _mimeDictionary.
		/// </summary>
		public const string UNKNNOWN_MIME_TYPE = "application/unknown";

		public static string ExtensionsDirectory
		{
			get
			{
				var path = Path.Combine(ApplicationSupportDirectory, "Extensions");

				// Created on demand; GetFileTypeNameFromExtension writes placeholder files into
				// this folder.
				if (!Directory.Exists(path))
				{
					Directory.CreateDirectory(path);
				}

				return path;
			}
		}

		public static string ForbiddenPasswordFileName => Utils.FileUtils.Combine(CurrentOptionDirectory, "forbidden.txt");

		private static bool _forceLocalApplicationFolder;
		public static bool ForceLocalApplicationFolder
		{
			get { return _forceLocalApplicationFolder; }
			set { _forceLocalApplicationFolder = value; }
		}

		/// <summary>
		/// Free edition never uses a options file
		/// </summary>
		public static string FreeEditionOptionsFileName => String.Empty;

		public static bool IsInstalledInProgramFiles => false;

		public static string KnownHostsDirectory
		{
			get
			{
				// Lives under the cache directory, which Android may clear when storage is low.
				// The folder is recreated on the next read.
				var path = Utils.FileUtils.Combine(Android.App.Application.Context.CacheDir.AbsolutePath, "KnownHosts");

				if (!Directory.Exists(path))
				{
					Directory.CreateDirectory(path);
				}

				return path;
			}
		}

		public static string LocalApplicationDirectory => ApplicationSupportDirectory;

		public static FileManager.OptionSourceEnum OptionSource { get; private set; }

		public static string LocalApplicationSubDirectory
		{
			// Falls back to the descriptor value while no override has been set.
			get => string.IsNullOrEmpty(_localSubDirectory) ? ApplicationManager.Descriptor.LocalApplicationSubDirectory : _localSubDirectory;
			set => _localSubDirectory = value;
		}


		public static string LocalOptionFileNameRaw => BaseOptionFileName;

		public static string LocalRoamingOptionFileNameRaw => BaseOptionFileName;

		/// <summary>
		/// Directory of the offline database (default application database)
		/// </summary>
		public static string OfflineDataDirectory => Path.Combine(LocalApplicationDirectory, ConnectionManager.DataSource.ID.ToString().ToUpper());

		public static string LogDebugFileName => Utils.FileUtils.Combine(string.IsNullOrEmpty(OptionManager.Options.ApplicationLogPath)
			? CurrentOptionDirectory
			: !Directory.Exists(OptionManager.Options.ApplicationLogPath)
				? CurrentOptionDirectory
				: OptionManager.Options.ApplicationLogPath, Path.ChangeExtension(Path.GetFileName(ExecutablePath), ".Debug.txt"));

		public static string LogFileName => Utils.FileUtils.Combine(string.IsNullOrEmpty(OptionManager.Options.ApplicationLogPath)
			? CurrentOptionDirectory
			: !Directory.Exists(OptionManager.Options.ApplicationLogPath)
				? CurrentOptionDirectory
				: OptionManager.Options.ApplicationLogPath, Path.ChangeExtension(Path.GetFileName(ExecutablePath), ".log"));

		private static string LogsDirectory => Utils.FileUtils.IncludeTraillingSlash(Utils.FileUtils.Combine(CurrentOptionDirectory, "Logs"));

		public static string RootOptionFileName => BaseOptionFileName;

		public static string ProgramFilesDirectory => System.Environment.GetFolderPath(System.Environment.SpecialFolder.ProgramFiles);

		public static IEnumerable<string> RecordingDataDirectories
		{
			get
			{
				return null;
			}
		}

		/// <summary>
		/// Inherits OfflineDataDirectory's requirement that a current data source is set.
		/// </summary>
		public static string RepositoriesFileName => Utils.FileUtils.Combine(OfflineDataDirectory, "repositories.repos");

		public static string TempDirectory => Android.App.Application.Context.CacheDir.AbsolutePath;
		
		public static void BrowseFolder(string directory)
		{
			try
			{
				// Does nothing for an empty or missing directory. Any exception from Process.Start
				// is logged silently rather than thrown.
				if (!String.IsNullOrEmpty(directory) && Directory.Exists(directory))
					Process.Start(directory);
			}
			catch (Exception ex)
			{
				LogManager.LogSilentError(ex);
			}
		}

		public static void CleanLogFile()
		{
			// Keeps only the tail of the log. For example, a 10,000-byte log is rewritten with its
			// bytes 5904 to 9999. A file shorter than 4096 bytes, or a missing one (empty array),
			// is left alone.
			var last4Kb = GetLastBytes(4096, LogFileName);
			if (last4Kb.Length < 4096)
			{
				return;
			}
			File.WriteAllBytes(LogFileName, last4Kb);
		}

		public static Stream GetDefaultLayout()
		{
			// Returns null when no default layout file exists, so callers must handle null.
			if (!File.Exists(DefaultLayoutFileName))
			{
				return null;
			}

			Stream stream = null;
			using (var fileStream = new FileStream(DefaultLayoutFileName, FileMode.Open))
			{
				// The file is copied into memory so its handle is closed before return. Position
				// is reset to 0 so the caller reads from the start; the caller owns the returned
				// stream.
				var output = new MemoryStream();
				Utils.StreamUtils.Copy(fileStream, output);

				output.Position = 0;
				stream = output;
			}
			return stream;
		}

		public static string GetDirectoryName(string path)
		{
			// Splits only on the platform separator after removing quotes. "/data/a/b.xml" gives
			// "/data/a". "/x" gives "" because the separator is at index 0. A path ending in a
			// separator comes back unchanged, and one with no separator gives empty.
			path = Utils.StringUtils.RemoveQuotes(path);

			if (string.IsNullOrEmpty(path) || path.EndsWith("" + System.IO.Path.DirectorySeparatorChar))
			{
				return path;
			}

			var index = path.LastIndexOf("" + System.IO.Path.DirectorySeparatorChar, StringComparison.OrdinalIgnoreCase);

			if (index < 0)
			{
				return string.Empty;
			}

			return path.Substring(0, index);
		}

		public static string GetDataSourceDirectory(BaseConnectionDataSource dataSource)
		{
			// Null input gives null. Otherwise the folder is FilesDir plus the upper-cased
			// data-source ID, created if missing.
			if (dataSource == null)
			{
				return null;
			}

			var path = Path.Combine(Android.App.Application.Context.FilesDir.AbsolutePath, dataSource.ID.ToString().ToUpper());

			if (!Directory.Exists(path))
			{
				Utils.FileUtils.CreateDirectory(path);
			}

			return path;
		}

		public static string GetDataSourcesDirectory()
		{
			// Same path as DataSourceDefaultDirectory, but created here if missing.
			var result = Path.Combine(Android.App.Application.Context.FilesDir.AbsolutePath, "Data");

			if (!Directory.Exists(result))
			{
				Utils.FileUtils.CreateDirectory(result);
			}

			return result;
		}

		public static string GetFileMD5Hash(string filename)
		{
			// Returns null for an empty name or a missing file. The hash is taken over the text
			// read from the file, not its raw bytes.
			if (string.IsNullOrEmpty(filename))
			{
				return null;
			}
			if (!File.Exists(filename))
			{
				return null;
			}
			return Utils.EncryptionUtils.CreateMD5Hash(Utils.FileUtils.ReadAllText(filename));
		}

		public static string GetFileName(string path)
		{
			// "/a/b.xml" has its last separator at 2, so Substring(3, 8 - 2 - 1) gives "b.xml". A
			// trailing separator or empty input gives empty; no separator returns the whole path.
			path = Utils.StringUtils.RemoveQuotes(path);

			if (string.IsNullOrEmpty(path) || path.EndsWith("" + System.IO.Path.DirectorySeparatorChar))
			{
				return string.Empty;
			}

			var index = path.LastIndexOf("" + System.IO.Path.DirectorySeparatorChar, StringComparison.OrdinalIgnoreCase);

			if (index < 0)
			{
				return path;
			}

			return path.Substring(index + 1, path.Length - index - 1);
		}

		public static string GetFileTypeNameFromExtension(string extension)
		{
			try
			{
				if (!string.IsNullOrEmpty(extension))
				{
					// An empty placeholder named "temp" plus the extension is written once and
					// reused, so the type name can be asked of a real file.
					var tempDestination = Utils.FileUtils.Combine(ExtensionsDirectory, "temp" + extension);

					if (!File.Exists(tempDestination))
					{
						File.WriteAllText(tempDestination, string.Empty);
					}

					var result = Utils.FileUtils.GetFileTypeName(tempDestination);

					return !string.IsNullOrEmpty(result) ? result : string.Empty;
				}
				else
				{
					// With no extension, the type name of the extensions folder itself is
					// returned.
					var tempDestination = ExtensionsDirectory;

					var result = Utils.FileUtils.GetFileTypeName(tempDestination);

					return !string.IsNullOrEmpty(result) ? result : string.Empty;
				}
			}
			catch (Exception ex)
			{
				// Failure returns null, while success with no type name returns empty, so callers
				// can tell the two apart.
				LogManager.LogSilentError(ex);
				return null;
			}
		}
		
		public static string GetFullPath(string fileName)
		{
			try
			{
				// Any exception falls back to the input unchanged, so the result is not guaranteed
				// to be absolute.
				return Utils.FileUtils.GetFullPath(fileName);
			}
			catch
			{
				return fileName;
			}
		}       

        public static string GetFileProviderAuthority()
        {
            // Package name plus ".fileprovider". For content URIs to resolve, this must equal the
            // authority under which the app's FileProvider is registered.
            return $"{Android.App.Application.Context.ApplicationInfo.PackageName}.fileprovider";
        }

		public static string GetImageNameFromDefaultDirectory(string filename)
		{
			// Only builds the path and does not check that the image exists. It is logged only at
			// the Verbose debug level.
			var result = Utils.FileUtils.Combine(DefaultImageDirectory, filename);

			if (OptionManager.Options.IsDebugLevel(DebugLevel.Verbose))
			{
				LogManager.LogDebug(@"Seaching For Image in " + result);
			}

			return result;
		}

		public static byte[] GetLastBytes(int lastBytes, string fileName)
		{
			// A missing file gives an empty array.
			if (!File.Exists(fileName))
			{
				return new byte[0];
			}
			// Reads the whole file into memory before slicing.
			var lines = File.ReadAllBytes(fileName).ToList();

			if (lines.Count <= lastBytes)
			{
				return lines.ToArray();
			}

			// For a 10,000-byte file and lastBytes 4096, this is GetRange(5904, 4096). A file at
			// or below the limit is returned whole.
			return lines.GetRange(lines.Count - lastBytes, lastBytes).ToArray();
		}

		public static string GetMIMEType(string fileName)
		{
			if (string.IsNullOrEmpty(fileName))
			{
				return UNKNNOWN_MIME_TYPE;
			}
			var extension = System.IO.Path.GetExtension(fileName);
			if (string.IsNullOrEmpty(extension))
			{
				return UNKNNOWN_MIME_TYPE;
			}
			// Lower-casing lets "Photo.JPG" match the ".jpg" key and give "image/jpeg".
			extension = extension.ToLower();
			return (_mimeDictionary.ContainsKey(extension))
				? _mimeDictionary[extension]
				: UNKNNOWN_MIME_TYPE;
		}

		public static string[] GetOfflineDataFileNames()
		{
			// Needs ConnectionManager.DataSource to be set. Returns an empty array when the
			// data-source folder does not exist.
			var id = ConnectionManager.DataSource.ID;
			var path = Path.Combine(LocalApplicationDirectory, id.ToString().ToUpper());
			if (!Directory.Exists(path))
			{
				return new string[0];
			}

			var files = Directory.GetFiles(path, "*" + OFFLINE_DB_EXTENSION);

			// Full paths of the matching files, sorted by the default string comparer.
			return files.OrderBy(adp => adp).ToArray();
		}

		public static string GetOfflineFileName(BaseConnectionDataSource connectionDataSource, string extension = null)
		{
			// A null argument falls back to the current connection data source.
			var ds = connectionDataSource ?? ConnectionManager.DataSource;
			var path = Path.Combine(LocalApplicationDirectory, ds.ID.ToString().ToUpper());

			if (OptionManager.Options.UseCurrentDirectoryForOffline)
			{
				// With UseCurrentDirectoryForOffline on, every data source shares the single
				// "Data" folder instead of its own ID folder.
				path = GetDataSourcesDirectory();
			}

			if (!Directory.Exists(path))
			{
				Utils.FileUtils.CreateDirectory(path);
			}

			var fileName = Utils.FileUtils.Combine(path, OFFLINE_DB);

			if (RepositoryManager.IsDefault(ds.RepositoryID) == false)
			{
				// A non-default repository uses its own file. Repository "ABC" gives "abc.repos",
				// and with extension ".bak" the result becomes "abc.bak".
				fileName = Utils.FileUtils.Combine(path, ds.RepositoryID.ToLowerInvariant() + ".repos");
			}

			return string.IsNullOrEmpty(extension) ? fileName : Path.ChangeExtension(fileName, extension);
		}

		public static string GetOfflineUserInfoFileName(BaseConnectionDataSource connectionDataSource)
		{
			// Returns only a file name with no directory; the caller supplies the folder.
			return connectionDataSource.ID.ToString() + ".nfo";
		}

		public static bool IsPVMFile(string fileName)
		{
			// ReSharper disable once StringLiteralTypo
			return Path.GetExtension(fileName.ToLower()) == ".pvm".ToLower();
		}

		public static bool IsRDMFile(string fileName)
		{
			// The comparison is case-insensitive because the name is lower-cased first. A null
			// fileName throws here.
			var ext = Path.GetExtension(fileName.ToLower());
			
			if (ext == ".rdm".ToLower())
			{
				return true;
			}

			// ReSharper disable once StringLiteralTypo
			if (ext == ".pmd".ToLower())
			{
				//check more closely the information contained in the xml file
				var xmlContent = Utils.FileUtils.ReadAllText(fileName);

				// A ".pmd" file counts only when its text parses as XML and contains "collection"
				// anywhere, matched case-sensitively. The whole file is read to decide.
				if (Utils.SerializationUtils.IsXml(xmlContent))
				{
					if (xmlContent.Contains("collection"))
					{
						// ReSharper disable once StringLiteralTypo
						return true;
					}
				}

				return false;
			}

			return false;
		}

		public static bool IsRDPConfigurationFile(string fileName)
		{
			return Path.GetExtension(fileName.ToLower()) == ".rdp".ToLower();
		}

		public static bool IsVNCConfigurationFile(string fileName)
		{
			// ReSharper disable once StringLiteralTypo
			return Path.GetExtension(fileName.ToLower()) == ".vnc".ToLower();
		}

		public static bool ValidateInstalledApplication(string applicationName, string executable)
		{
			if (!File.Exists(executable))
			{
				// Shows a validation message naming the application and returns false when the
				// executable file is missing.
				UIService.ShowValidationMessage(string.Format(MsgResources.UnableToFindTheXApplicationMakeSureItSInstalled, applicationName));
				return false;
			}

			return true;
		}

		public static void WriteAllText(string fileName, string text)
		{
			try
			{
				File.WriteAllText(fileName, text);
			}
			catch (UnauthorizedAccessException ex)
			{
				// Only access-denied errors are caught and shown to the user; any other IO error
				// propagates to the caller.
				UIService.ShowErrorDetailMessage(ex);
			}
		}

        private static string GetSessionRecordingStorageDir(BaseConnectionDataSource ds)
		{
			return string.Empty;
		}

		public static string ReplaceInvalidChars(string name)
		{
			// Null or empty is returned as is. Otherwise '|' and ':' become '-' before trimming,
			// so "Srv:01|A" becomes "Srv-01-A".
			return string.IsNullOrEmpty(name) ? name : Utils.FileUtils.TrimIllegalChars(name.Replace('|', '-').Replace(':', '-'), "Name");
		}
		/// <summary>
		/// Keys are lower-case with a leading dot, because GetMIMEType lower-cases the extension
		/// and the dictionary uses the default case-sensitive comparer.
		/// </summary>
		private static readonly Dictionary<string, string> _mimeDictionary = new Dictionary<string, string>
		{
			{".jpeg", "image/jpeg"},
			{".jpg",  "image/jpeg" }, 
			{".png", "image/png"},
			{".bmp", "image/bmp"},
			{".gif", "image/gif"},
			{".ico", "image/vnd.microsoft.icon"},
			{".svg", "image/svg+xml"},
			{".tif", "image/tiff"},
			{".tiff", "image/tiff"},
			{".webm", "video/webm"},
			{".wav", "audio/wav"},
			{".weba", "audio/webm"},
			{".doc", "application/msword"},
			{".dot", "application/msword"},
			{".docx", "application/vnd.openxmlformats-officedocument.wordprocessingml.document"},
			{".dotx", "application/vnd.openxmlformats-officedocument.wordprocessingml.template"},
			{".docm", "application/vnd.ms-word.document.macroEnabled.12"},
			{".dotm", "application/vnd.ms-word.template.macroEnabled.12"},
			{".xla", "application/vnd.ms-excel"},
			{".xls", "application/vnd.ms-excel"},
			{".xlt", "application/vnd.ms-excel"},
			{".xlm", "application/vnd.ms-excel"},
			{".xlsx", "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet"},
			{".xltx", "application/vnd.openxmlformats-officedocument.spreadsheetml.template"},
			{".xlsm", "application/vnd.ms-excel.sheet.macroEnabled.12"},
			{".xltm", "application/vnd.ms-excel.template.macroEnabled.12"},
			{".xlam", "application/vnd.ms-excel.addin.macroEnabled.12"},
			{".xlsb", "application/vnd.ms-excel.sheet.binary.macroEnabled.12"},
			{".ppt", "application/vnd.ms-powerpoint"},
			{".pot", "application/vnd.ms-powerpoint"},
			{".pps", "application/vnd.ms-powerpoint"},
			{".ppa", "application/vnd.ms-powerpoint"},
			{".pptx", "application/vnd.openxmlformats-officedocument.presentationml.presentation"},
			{".potx", "application/vnd.openxmlformats-officedocument.presentationml.template"},
			{".ppsx", "application/vnd.openxmlformats-officedocument.presentationml.slideshow"},
			{".ppam", "application/vnd.ms-powerpoint.addin.macroEnabled.12"},
			{".pptm", "application/vnd.ms-powerpoint.presentation.macroEnabled.12"},
			{".potm", "application/vnd.ms-powerpoint.template.macroEnabled.12"},
			{".ppsm", "application/vnd.ms-powerpoint.slideshow.macroEnabled.12"},
			{".mdb", "application/vnd.ms-access"},
			{".pdf", "application/pdf"},
			{".rtf", "application/rtf"},
			{".odt", "application/vnd.oasis.opendocument.text"},
			{".odb", "application/vnd.oasis.opendocument.database"},
			{".odg", "application/vnd.oasis.opendocument.graphics"},
			{".odm", "application/vnd.oasis.opendocument.text-master"},
			{".ods", "application/vnd.oasis.opendocument.spreadsheet"},
			{".odp", "application/vnd.oasis.opendocument.presentation"},
			{".odf", "application/vnd.oasis.opendocument.formula"},
			{".csv", "application/vnd.oasis.opendocument.spreadsheet"}
		};

		/// <summary>
		/// Each member has an explicit value, so the numbers stay fixed even if members are
		/// reordered.
		/// </summary>
		public enum OptionSourceEnum
		{
			Unknown = 0,
			InstallDir = 1,
			LocalApplicationSettings = 2,
			RoamingApplicationSettings = 3,
			Registry = 4,
			Override = 5
		}
	}
}

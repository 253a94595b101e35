/*
 * Exposes the application's file locations, well-known file names and path helpers as an
 * IFileService by forwarding each member to the static FileManager. The class has no fields, so
 * every value comes from FileManager at the moment it is read, and calls can be made in any order.
 * Apart from ServiceName, only ForbiddenPasswordFileName answers without calling FileManager.
 * GetOfflineFileName fixes one of FileManager's arguments itself.
 */
using System.Collections.Generic;

using Android.Content;
using Android.OS;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Business.DataSources;

namespace Daldevel.RemoteDesktopManager.Services
{
    /// <summary>
    /// The FileService is responsible to managed the File Helpers
    /// </summary>
    public class FileService : IFileService
    {
		#region IService Members

		/// <summary>
		/// Uses nameof, so the returned text "FileService" stays in step with the class name if the
		/// class is renamed.
		/// </summary>
		public string ServiceName
		{
			get
			{
				return nameof(FileService);
			}
		}

		#endregion

		#region IFileServices Members

		public string ApplicationDirectory 
        {
			get 
            {
				return FileManager.ApplicationDirectory;
			}
		}
		public string LocalApplicationDirectory 
        {
			get { 
				return FileManager.LocalApplicationDirectory;
			}
		}
		/// <summary>
		/// The public name differs from its source: the data directory is read from
		/// FileManager.ApplicationSupportDirectory.
		/// </summary>
		public string ApplicationDataDirectory
		{
			get
			{
				return FileManager.ApplicationSupportDirectory;
			}
		}
		public string OfflineDataDirectory			
		{
			get
			{
				return FileManager.OfflineDataDirectory;
			}
		}
		/// <summary>
		/// The result is a sequence, so callers should enumerate it rather than expect a single
		/// path.
		/// </summary>
		public IEnumerable<string> RecordingDataDirectories 
		{
			get 
            {
				return FileManager.RecordingDataDirectories;
			}
		}
		public string TempDirectory 
        {
			get 
            {
				return FileManager.TempDirectory;
			}
		}
		public string ConnectionLogFileName
		{
			get
			{
				return FileManager.ConnectionLogFileName;
			}
		}	
		public string CurrentFavoriteFolderListFileName
		{
			get
			{
				return FileManager.CurrentFavoriteFolderListFileName;
			}
		}
		public string CurrentMruFileName
		{
			get
			{
				return FileManager.CurrentMruFileName;
			}
		}			
        public string DbLogFileName
        {
			get 
            {
				return FileManager.DbLogFileName;
			}
		}
		public string DefaultConfigurationFileName
		{
			get
			{
				return FileManager.DefaultConfigurationFileName;
			}
		}
		public string ExecutablePath 
        {
			get 
            {
				return FileManager.ExecutablePath;
			}
		}
		/// <summary>
		/// Returns an empty string without consulting FileManager, so callers get an empty name
		/// rather than a path and should check for empty before using it as a file name.
		/// </summary>
		public string ForbiddenPasswordFileName
		{
            get
            {
				return string.Empty;
            }
        }
        public string LogDebugFileName
        {
			get 
            {
				return FileManager.LogDebugFileName;
			}
		}
		public string LogFileName 
        {
			get 
            {
				return FileManager.LogFileName;
			}
		}
		public string RepositoriesFileName 
		{
			get 
            {
				return FileManager.RepositoriesFileName;
			}
		}

		/// <summary>
		/// The path helpers pass their argument through unchanged, so null or malformed input is
		/// handled however FileManager handles it.
		/// </summary>
		public string GetDirectoryName(string path) 
		{
			return FileManager.GetDirectoryName(path);
		}
		public string GetFileName(string path) 
		{
			return FileManager.GetFileName(path);
		}

		/// <summary>
		/// The result for a missing or unreadable file, and any exception, come from FileManager.
		/// </summary>
		public string GetFileMD5Hash(string filename)
		{
			return FileManager.GetFileMD5Hash(filename);
		}
		public string GetFullPath(string filename) 
		{
			return FileManager.GetFullPath(filename);
		}

		public string GetOfflineFileName(BaseConnectionDataSource connectionDataSource)
        {
			// Always passes null as FileManager's second argument, so callers of this service
			// cannot supply that value.
			return FileManager.GetOfflineFileName(connectionDataSource, null);
		}
		public string[] GetOfflineDataFileNames()
        {
			return FileManager.GetOfflineDataFileNames();
		}

		public string GetOfflineUserInfoFileName(BaseConnectionDataSource connectionDataSource)
        {
			return FileManager.GetOfflineUserInfoFileName(connectionDataSource);
		}

		public string ReplaceInvalidChars(string fileName) 
		{
			return FileManager.ReplaceInvalidChars(fileName);
		}
		/// <summary>
		/// Returns nothing. Whether an existing file is replaced, and what happens on failure, are
		/// decided inside FileManager.
		/// </summary>
		public void WriteAllText(string fileName, string text)
		{
			FileManager.WriteAllText(fileName, text);
		}

        //  Android Specific
        public string GetImageNameFromDefaultDirectory(string filename)
        {
            // This member exists only on the Android service. It forwards the file name unchanged
            // to FileManager.GetImageNameFromDefaultDirectory.
            return FileManager.GetImageNameFromDefaultDirectory(filename);
		}

        #endregion
    }

}

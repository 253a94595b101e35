/*
 * Manages file attachments stored with connections through the active data source's attachment
 * store: adding a file to a connection, checking view and edit rights, listing the attachments a
 * user may see, writing attachment bytes to disk, and opening one for viewing. Most operations
 * fetch the item or its bytes from ConnectionManager.DataSource.Attachment, then write them to a
 * chosen folder, falling back to the temp directory when the configured save path is missing. Disk
 * writes go through WriteToFile, which logs failures and returns false instead of throwing. Names
 * that already exist on disk are avoided by adding a numbered "(n)" suffix.
 */
using Daldevel.RemoteDesktopManager.Business;
using static Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.Utils;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Daldevel.RemoteDesktopManager.Managers
{
    public static partial class AttachmentManager
    {
        /// <summary>
        /// Returns null without saving when the connection is null, the data source subscription
        /// has expired (after showing a message), or no file name is given. Otherwise it saves a
        /// new item for the connection, then calls EnsureNonVirtualGroup on the connection. Any
        /// exception is logged silently and also yields null.
        /// </summary>
        public static AttachmentItem AddAttachment(Connection currentConnection, string attachmentFileName = null)
        {
            try
            {
                if (currentConnection == null) return null;

                if (ConnectionManager.DataSource.IsExpired)
                {
                    UIService.ShowExpiredSubscriptionMessage();
                    return null;
                }

                if (string.IsNullOrEmpty(attachmentFileName)) return null;

                var retval = new AttachmentItem();

                retval.ConnectionID = currentConnection.ID;
                // The document type is looked up from the source file name, and the item's title
                // is that file's name.
                var documentTypeDescriptor = DocumentTypeManager.GetDocumentType(attachmentFileName);

                retval.Document.DocumentType = documentTypeDescriptor.ConnectionType;
                retval.Title = FileUtils.GetFileName(attachmentFileName);
                retval.DisplayMode = ConnectionDisplayMode.EmbeddedTab;
                ConnectionManager.DataSource.Attachment.SaveAttachment(retval, attachmentFileName);

                GroupConnectionTypeManager.EnsureNonVirtualGroup(currentConnection);

                return retval;
            }
            catch (Exception ex)
            {
                LogService.LogSilentError(ex);
            }

            return null;
        }

        public static bool CanAddEditDeleteAttachment(Business.Connection connection, DisplayMode displayMode)
        {
            // The single-argument check must pass, and the screen must be in NewEdit mode, so
            // read-only display modes always get false.
            return CanAddEditDeleteAttachment(connection) && displayMode == DisplayMode.NewEdit;
        }

        /// <summary>
        /// Decodes the stored bytes as UTF-8. Returns null when there is no embedded attachment of
        /// that subtype or it has no document.
        /// </summary>
        public static string ExportToTextEmbeddedAttachment(string connectionID, PrivateAttachmentType privateSubType)
        {
            Business.AttachmentItem attachment = GetEmbeddedAttachment(connectionID, privateSubType);

            if (attachment != null)
            {
                byte[] document = ConnectionManager.DataSource.Attachment.GetDocument(attachment);
                return document == null ? null : Encoding.UTF8.GetString(document);
            }

            return null;
        }

        /// <summary>
        /// Classifies an item by its file name. The .rdp, .url and .rdm extensions are checked
        /// first and ignore case, so "Server.RDP" gives RDPConfigured. Any other name goes to the
        /// MIME lookup. A null item or empty file name gives Unknown.
        /// </summary>
        public static DocumentConnectionType GetDocumentConnectionType(AttachmentItem item)
        {
            if (item == null || string.IsNullOrEmpty(item.Filename)) return DocumentConnectionType.Unknown;

            if (item.Filename.EndsWith(".rdp", StringComparison.OrdinalIgnoreCase))
                return DocumentConnectionType.RDPConfigured;

            if (item.Filename.EndsWith(".url", StringComparison.OrdinalIgnoreCase))
                return DocumentConnectionType.InternetShortcut;

            if (item.Filename.EndsWith(".rdm", StringComparison.OrdinalIgnoreCase))
                return DocumentConnectionType.RemoteDesktopManagerFile;

            // The Java URLConnection helper guesses the MIME type from the name and returns null
            // when it does not recognise it. In that case, or when the type matches no case below,
            // the result is Unknown.
            var mimeType = Java.Net.URLConnection.GuessContentTypeFromName(item.Filename);
            if (mimeType != null)
            {
                // Each case group maps to one category exactly as listed; a MIME string that
                // appears in no group falls through to Unknown.
                switch (mimeType)
                {
                    case "application/ssh":
                    case "application/doc":
                    case "application/vnd.rn-realmedia-vbr":
                    case "aplication/acrobat":
                        return DocumentConnectionType.RemoteDesktopManagerFile;

                    case "application/win_resources":
                    case "application/x-rdp":
                    case "application/x-vcard":
                    case "application/x-ssh-key":
                    case "application/javascript":
                        return DocumentConnectionType.Script;

                    case "application/text":
                        return DocumentConnectionType.Text;

                    case "video/mp4":
                    case "application/xml":
                    case "application/xhtml":
                        return DocumentConnectionType.Xml;

                    case "application/vnd.ms-excel":
                    case "application/xls":
                    case "application/word":
                    case "video/mpeg":
                    case "application/music":
                        return DocumentConnectionType.Excel;

                    case "application/csv":
                    case "image/mp4":
                    case "application/online_storage":
                        return DocumentConnectionType.Csv;

                    case "application/vnd.ms-powerpoint":
                    case "video/mpeg4":
                    case "application/vleno_storage":
                    case "application/metafile":
                    case "application/vnd.rn-realmedia":
                    case "application/spreadsheet":
                    case "application/pdf":
                    case "application/vnd.ms-power":
                    case "application/zip":
                    case "application/vnd.ms-word":
                    case "application/msword":
                        return DocumentConnectionType.Pdf;

                    case "application/x-xref":
                    case "application/json":
                        return DocumentConnectionType.Json;

                    case "application/octet-stream":
                    case "application/acrobat":
                    case "application/mp4":
                        return DocumentConnectionType.InternetShortcut;
                }
            }

            return DocumentConnectionType.Unknown;
        }

        /// <summary>
        /// False when no data source is loaded; otherwise the data source's attachment store
        /// decides.
        /// </summary>
        public static bool IsSupported { get { return DataSourceManager.DataSource == null
                    ? false
                    : DataSourceManager.DataSource.Attachment.IsSupported; } }

        /// <summary>
        /// When role security is not supported, everyone may change attachments. Otherwise both the
        /// view right and the AttachmentAdd right are required; for example, a user with
        /// AttachmentAdd but no AttachmentView gets false.
        /// </summary>
        public static bool CanAddEditDelete(Business.Connection connection)
        {
            if (!SecurityRoleManager.IsSupported)
            {
                return true;
            }

            return CanView(connection) && SecurityRoleManager.HasAccess(connection, SecurityRoleRight.AttachmentAdd);
        }

        /// <summary>
        /// Grants access when role security is unsupported, otherwise checks the AttachmentView
        /// right on the connection.
        /// </summary>
        public static bool CanView(Business.Connection connection)
        {
            if (!SecurityRoleManager.IsSupported)
            {
                return true;
            }

            return SecurityRoleManager.HasAccess(connection, SecurityRoleRight.AttachmentView);
        }

        /// <summary>
        /// Returns false for a null item, or an empty or missing base folder. It then builds the
        /// target folder from basePath plus the optional attachmentPath, creating it if needed, and
        /// writes the item under a free file name.
        /// </summary>
        public static bool ExportFileToDestination(AttachmentItem item, string basePath, string attachmentPath)
        {
            if (item == null) return false;

            if (string.IsNullOrEmpty(basePath)) return false;

            if (!Directory.Exists(basePath)) return false;

            //Check ending
            if (!string.IsNullOrEmpty(attachmentPath) && !attachmentPath.EndsWith(@"\"))
            {
                // The trailing backslash makes FileInfo treat the whole combined path as a folder,
                // so its Directory property, used below to create it, is that folder and not its
                // parent.
                attachmentPath += @"\";
            }

            var directory = System.IO.Path.Combine(basePath, attachmentPath ?? String.Empty);
            //Prebuild directory
            if (!Directory.Exists(directory))
            {
                var createDirectory = new FileInfo(directory).Directory;
                createDirectory?.Create();

                // Creation can fail quietly or be refused; checking again turns that into a false
                // result instead of a failed write.
                if (!Directory.Exists(directory))
                    return false;
            }

            var fileNameWithPath = FileUtils.Combine(directory, Path.GetFileName(item.Filename));
            var fileName = FileUtils.GetFileNameWithoutExtension(fileNameWithPath);
            var extension = FileUtils.GetExtension(fileNameWithPath);
            var duplicationCounter = 0;

            // Tries "name(1).ext", "name(2).ext" and so on until a free name is found. After 1256
            // tries it stops and writes to the last name tried.
            while (File.Exists(fileNameWithPath))
            {
                duplicationCounter += 1;
                if (duplicationCounter > 1256)
                    break;

                fileNameWithPath = FileUtils.Combine(directory, $"{fileName}({duplicationCounter}){extension}");
            }

            return WriteToFile(item, fileNameWithPath);
        }

        /// <summary>
        /// Same lookup as the text export but returns the raw bytes, or null when there is no
        /// embedded attachment.
        /// </summary>
        public static byte[] ExportToBytesEmbeddedAttachment(string connectionID, PrivateAttachmentType privateSubType)
        {
            AttachmentItem attachment = GetEmbeddedAttachment(connectionID, privateSubType);

            if (attachment != null)
            {
                return ConnectionManager.DataSource.Attachment.GetDocument(attachment);
            }

            return null;
        }

        /// <summary>
        /// Writes the embedded attachment into the default save folder or the temp folder, and
        /// returns the written path. Returns null when offline or when there is no attachment, and
        /// an empty string when the attachment has no bytes.
        /// </summary>
        public static string ExportToFileEmbeddedAttachment(string connectionID, PrivateAttachmentType privateSubType, bool readOnly, string fileName)
        {
            if (OfflineManager.IsOffline) return null;

            var currentFileName = Path.GetFileName(fileName);
            string path = OptionManager.Options.DefaultSaveAsDocumentPath;
            if (string.IsNullOrEmpty(path) || !Directory.Exists(path))
            {
                path = FileManager.TempDirectory;
            }

            currentFileName = FileUtils.Combine(path, currentFileName);
            AttachmentItem attachment = GetEmbeddedAttachment(connectionID, privateSubType);

            if (attachment == null) return null;

            byte[] attachmentDocument = ConnectionManager.DataSource.Attachment.GetDocument(attachment);

            if (attachmentDocument == null) return string.Empty;

            var directory = FileUtils.GetDirectoryName(currentFileName);
            var fileNameOnly = FileUtils.GetFileNameWithoutExtension(currentFileName);
            var extension = FileUtils.GetExtension(currentFileName);

            var counter = 0;
            // An existing file is replaced. Its read-only flag is cleared, then it is deleted.
            if (File.Exists(currentFileName))
            {
                do
                {
                    try
                    {
                        FileUtils.SetFileReadOnly(currentFileName, false);
                        File.Delete(currentFileName);
                    }
                    catch (IOException)
                    {
                        // If the delete fails with an IOException, such as a file locked by
                        // another program, the next candidate is "name(n).ext". After 1256
                        // failures a GUID-based name is used. The loop ends as soon as the current
                        // candidate does not exist. Other exception types are not caught and leave
                        // the method.
                        counter += 1;
                        if (counter > 1256)
                            currentFileName = FileUtils.Combine(directory, $"{Guid.NewGuid()}{extension}");
                        else
                            currentFileName = FileUtils.Combine(directory, $"{fileNameOnly}({counter}){extension}");
                    }
                } while (File.Exists(currentFileName));
            }
            
            File.WriteAllBytes(currentFileName, attachmentDocument);
            // Read-only is set after writing, because the write itself needs the file to be
            // writable.
            if (readOnly)
            {
                FileUtils.SetFileReadOnly(currentFileName, true);
            }

            return currentFileName;
        }

        /// <summary>
        /// Returns an empty list when offline, when the store does not support attachments, or when
        /// the user lacks the view right. Administrators and data sources without secure connection
        /// groups get the full list unfiltered.
        /// </summary>
        public static SortableBindingList<AttachmentItem> GetAttachments(Business.Connection connection)
        {
            if (OfflineManager.IsOffline) return new SortableBindingList<AttachmentItem>();

            if (!ConnectionManager.DataSource.Attachment.IsSupported) return new SortableBindingList<AttachmentItem>();

            if (!CanView(connection)) return new SortableBindingList<AttachmentItem>();

            var test = ConnectionManager.DataSource.Attachment.GetAttachments(connection);

            if (SecurityManager.IsAdministrator)
                return test;

            if (ArrayUtils.IsNullOrEmpty(ConnectionManager.DataSource.GetSecureConnectionGroups()))
                return test;

            // With no current user ID the group list stays empty, and each item is then checked
            // against no groups.
            Guid[] userGroupIds = new Guid[0];
            if (SecurityManager.UserInfoID != null)
            {
                userGroupIds = SecurityManager.GetUserGroupInfos(SecurityManager.UserInfoID.Value, true);
            }

            // Walks backwards so that removing an item does not shift the indices still to be
            // visited.
            for (int i = test.Count - 1; i > -1; i--)
            {
                AttachmentItem item = test[i];
                if (!SecurityManager.HasAccess(item.SecurityGroup, userGroupIds))
                    test.Remove(item);
            }

            return test;
        }

        public static AttachmentItem GetEmbeddedAttachment(string connectionID, PrivateAttachmentType privateSubType)
        {
            return ConnectionManager.DataSource.Attachment.GetEmbeddedAttachment(connectionID, privateSubType);
        }

        public static AttachmentItem GetEmbeddedAttachment(string connectionID, string privateSubType)
        {
            // Same lookup, with the subtype name parsed first; an empty name maps to None.
            return ConnectionManager.DataSource.Attachment.GetEmbeddedAttachment(connectionID, ToPrivateAttachmentTypeEnum(privateSubType));
        }

        /// <summary>
        /// True when any registered document type descriptor recognises the file.
        /// </summary>
        public static bool IsAttachmentFile(string file)
        {
            if (string.IsNullOrEmpty(file)) return false;

            foreach (DocumentTypeDescriptor desc in DocumentTypeManager.Descriptors)
            {
                if (desc.IsDocumentFile(file))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// A null or empty array gives false; otherwise every file must be recognised, and the
        /// first one that is not stops the check with false.
        /// </summary>
        public static bool IsAttachmentFiles(string[] files)
        {
            if (ArrayUtils.IsNullOrEmpty(files)) return false;

            foreach (string file in files)
            {
                if (!IsAttachmentFile(file)) return false;
            }

            return true;
        }

        public static void SaveToFile(AttachmentItem item, string fileName, bool open)
        {
            if (item == null) return;

            if (string.IsNullOrEmpty(fileName)) return;

            WriteToFile(item, fileName);
        }

        /// <summary>
        /// A null or empty document counts as success and creates no file. Any exception while
        /// fetching or writing is logged silently and reported as false.
        /// </summary>
        private static bool WriteToFile(AttachmentItem item, string fileName)
        {
            try
            {
                byte[] documentByte = ConnectionManager.DataSource.Attachment.GetDocument(item);

                if (ArrayUtils.IsNullOrEmpty(documentByte)) return true;

                File.WriteAllBytes(fileName, documentByte);
            }
            catch (Exception ex)
            {
                LogManager.LogSilentError(ex);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Enum.Parse is case-sensitive and throws for a name that is not a member. Null or empty
        /// input maps to None, matching ToPrivateAttachmentTypeString, which turns None back into
        /// an empty string.
        /// </summary>
        public static PrivateAttachmentType ToPrivateAttachmentTypeEnum(string privateAttachmentType)
        {
            if (string.IsNullOrEmpty(privateAttachmentType)) return PrivateAttachmentType.None;

            return (PrivateAttachmentType)(Enum.Parse(typeof(PrivateAttachmentType), privateAttachmentType));
        }

        public static string ToPrivateAttachmentTypeString(PrivateAttachmentType privateAttachmentType)
        {
            if (privateAttachmentType == PrivateAttachmentType.None) return string.Empty;

            return privateAttachmentType.ToString();
        }

        /// <summary>
        /// Writes the attachment to the default save folder, or the temp folder as a fallback,
        /// overwriting any file of the same name. It then opens that file as a temporary document
        /// connection. Nothing opens if the write fails.
        /// </summary>
        public static void View(AttachmentItem item)
        {
            if (item == null) return;

            string currentFileName = null;

            string path = OptionManager.Options.DefaultSaveAsDocumentPath;
            if (string.IsNullOrEmpty(path) || !Directory.Exists(path))
            {
                path = FileManager.TempDirectory;
            }

            currentFileName = Path.Combine(path, Path.GetFileName(item.Filename));

            if (!WriteToFile(item, currentFileName)) return;

            Connection viewItem = new Connection();
            viewItem.Name = item.Title;
            viewItem.ConnectionType = ConnectionType.Document;
            // The document settings are cloned so that pointing the copy at the exported file does
            // not change the stored attachment.
            viewItem.Document = item.Document.Clone();
            viewItem.Document.Filename = currentFileName;
            viewItem.Document.DocumentDataMode = DocumentDataMode.FromFile;
            // EmbeddedTab and EmbeddedMaximized open inside the application; only
            // EmbeddedMaximized is also undocked.
            viewItem.OpenEmbedded = item.DisplayMode == ConnectionDisplayMode.EmbeddedTab || item.DisplayMode == ConnectionDisplayMode.EmbeddedMaximized;
            viewItem.Undocked = item.DisplayMode == ConnectionDisplayMode.EmbeddedMaximized;
            ConnectionManager.OpenConnection(viewItem);
        }
    }
}

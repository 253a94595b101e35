using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// The document entries: the files of each document type, the content kept in the data source or in a file,
    /// and the type descriptors.
    /// </summary>
    public static class DocumentTypeManager
    {
        private static readonly List<DocumentTypeDescriptor> _descriptors = new List<DocumentTypeDescriptor>();

        private static readonly Dictionary<DocumentConnectionType, string[]> _extensions = new Dictionary<DocumentConnectionType, string[]>
        {
            { DocumentConnectionType.Text, new[] { ".txt", ".log" } },
            { DocumentConnectionType.Rtf, new[] { ".rtf" } },
            { DocumentConnectionType.Markdown, new[] { ".md" } },
            { DocumentConnectionType.Html, new[] { ".htm", ".html" } },
            { DocumentConnectionType.Xml, new[] { ".xml" } },
            { DocumentConnectionType.Json, new[] { ".json" } },
            { DocumentConnectionType.Csv, new[] { ".csv" } },
            { DocumentConnectionType.Word, new[] { ".doc" } },
            { DocumentConnectionType.WordX, new[] { ".docx" } },
            { DocumentConnectionType.Excel, new[] { ".xls" } },
            { DocumentConnectionType.ExcelX, new[] { ".xlsx" } },
            { DocumentConnectionType.PowerPoint, new[] { ".ppt" } },
            { DocumentConnectionType.PowerPointX, new[] { ".pptx" } },
            { DocumentConnectionType.Pdf, new[] { ".pdf" } },
            { DocumentConnectionType.Image, new[] { ".png", ".jpg", ".jpeg", ".gif", ".bmp" } },
            { DocumentConnectionType.SVG, new[] { ".svg" } },
            { DocumentConnectionType.Audio, new[] { ".mp3", ".wav", ".ogg" } },
            { DocumentConnectionType.Video, new[] { ".mp4", ".avi", ".mkv" } },
            { DocumentConnectionType.Zip, new[] { ".zip" } },
            { DocumentConnectionType.Script, new[] { ".ps1", ".sh", ".bat", ".cmd" } },
            { DocumentConnectionType.RemoteDesktopManagerFile, new[] { ".rdm" } },
            { DocumentConnectionType.RDPConfigured, new[] { ".rdp" } }
        };

        /// <summary>
        /// The descriptors of the document types; none is registered in this code.
        /// </summary>
        public static DocumentTypeDescriptor[] Descriptors => _descriptors.ToArray();

        #region Descriptors

        public static DocumentTypeDescriptor Find(DocumentConnectionType documentConnectionType, string connectionSubType)
        {
            return _descriptors.FirstOrDefault(d => d.ConnectionType == documentConnectionType
                && string.Equals(d.SubType ?? string.Empty, connectionSubType ?? string.Empty, StringComparison.OrdinalIgnoreCase));
        }

        public static DocumentTypeDescriptor Find(Connection connection)
        {
            return connection?.Document == null ? null : Find(connection.Document.DocumentType, connection.Document.ConnectionSubType);
        }

        /// <summary>
        /// The descriptor of the type the file belongs to.
        /// </summary>
        public static DocumentTypeDescriptor GetDocumentType(string fileName)
        {
            return _descriptors.FirstOrDefault(d => d.IsDocumentFile(fileName));
        }

        public static string GetTypeID(DocumentConnectionType documentConnectionType, string connectionSubType)
        {
            return string.IsNullOrEmpty(connectionSubType) ? documentConnectionType.ToString() : documentConnectionType + connectionSubType;
        }

        public static bool IsSupported(DocumentConnection document)
        {
            return document != null && (_extensions.ContainsKey(Normalize(document.DocumentType)) || Find(document.DocumentType, document.ConnectionSubType) != null);
        }

        public static bool SupportEmbedded(Connection connection)
        {
            return Find(connection)?.SupportEmbedded == true;
        }

        public static bool SupportExternal(Connection connection)
        {
            return connection?.Document != null && (Find(connection)?.SupportExternal ?? IsSupported(connection.Document));
        }

        #endregion

        #region Files

        public static string[] GetFilter(Connection connection)
        {
            return connection?.Document == null ? new string[0] : GetFilter(connection.Document.DocumentType, connection.Document.ConnectionSubType);
        }

        /// <summary>
        /// The file patterns of the document type ("*.pdf"); every file for a type without known extension.
        /// </summary>
        public static string[] GetFilter(DocumentConnectionType documentConnectionType, string connectionSubType)
        {
            return _extensions.TryGetValue(Normalize(documentConnectionType), out var extensions)
                ? extensions.Select(e => "*" + e).ToArray()
                : new[] { "*.*" };
        }

        /// <summary>
        /// The content of the document: kept in the data source, or read from its file.
        /// </summary>
        public static byte[] ExportDocumentToBytes(Connection connection)
        {
            var document = connection?.Document;
            if (document == null)
            {
                return null;
            }

            if (document.DocumentDataMode == DocumentDataMode.Database)
            {
                return document.Data;
            }

            var fileName = VariableManager.ExpandVariables(document.Filename);
            return !string.IsNullOrEmpty(fileName) && File.Exists(fileName) ? File.ReadAllBytes(fileName) : null;
        }

        public static string ExportDocumentToString(Connection connection)
        {
            var data = ExportDocumentToBytes(connection);
            return data == null ? null : Encoding.UTF8.GetString(data);
        }

        /// <summary>
        /// Whether the content of the document is kept with the attachments of the data source rather than in the entry.
        /// </summary>
        public static bool IsEmbeddedDataInAttachment(Connection connection)
        {
            var document = connection?.Document;
            return document != null && document.DocumentDataMode == DocumentDataMode.Database && (document.Data == null || document.Data.Length == 0);
        }

        /// <summary>
        /// The file to open for the document: its own file, or a temporary copy of the content kept in the data source.
        /// </summary>
        /// <param name="connection">The document entry.</param>
        /// <param name="extractEmbedded">Writes the content kept in the data source to a temporary file; otherwise null is returned for it.</param>
        public static string PrepareDocument(Connection connection, bool extractEmbedded)
        {
            var document = connection?.Document;
            if (document == null)
            {
                return null;
            }

            if (document.DocumentDataMode == DocumentDataMode.FromFile)
            {
                return VariableManager.ExpandVariables(document.Filename);
            }

            if (!extractEmbedded || document.Data == null)
            {
                return null;
            }

            var extension = Path.GetExtension(document.Filename ?? string.Empty);
            if (string.IsNullOrEmpty(extension) && _extensions.TryGetValue(Normalize(document.DocumentType), out var extensions))
            {
                extension = extensions[0];
            }

            var fileName = Path.Combine(FileManager.TempDirectory, connection.ID.ToString("N") + extension);
            File.WriteAllBytes(fileName, document.Data);
            return fileName;
        }

        #endregion

        private static DocumentConnectionType Normalize(DocumentConnectionType type)
        {
            return type == DocumentConnectionType.PDF ? DocumentConnectionType.Pdf : type;
        }
    }
}

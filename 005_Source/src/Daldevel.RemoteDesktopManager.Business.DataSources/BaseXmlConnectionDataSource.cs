using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security;
using System.Text;
using System.Xml.Serialization;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    /// <summary>
    /// Base of the data sources that keep their connections as one XML document (a local file, Dropbox, WebDAV, SFTP,
    /// the online drive). The document may be encrypted with a master key and compressed; a derived data source may
    /// add a second encryption pass (<see cref="SecondPassEncrypt"/>).
    /// </summary>
    [Serializable]
    public abstract class BaseXmlConnectionDataSource : BaseConnectionDataSource
    {
        private const string CompressedPrefix = "RDMGZ:";
        private const string EncryptedPrefix = "RDMMK:";
        private const string MasterKeyCheck = "RDM-MASTER-KEY";

        [NonSerialized]
        private SecureString masterKey;

        #region Properties

        /// <summary>Compresses the document (GZip, Base64) before it is stored.</summary>
        [XmlIgnore]
        public bool CompressContent { get; set; }

        /// <summary>True once a document has been read; an empty list is not written over a document never read.</summary>
        [XmlIgnore]
        public bool Loaded { get; private set; }

        /// <summary>Asks the user for the master key instead of using <see cref="MasterKeyPassword"/>.</summary>
        public bool PromptForMasterKeyPassword { get; set; }

        /// <summary>Master key saved with the data source (when the user is not prompted for it).</summary>
        public string MasterKeyPassword { get; set; }

        /// <summary>Master key the document is encrypted with; the saved <see cref="MasterKeyPassword"/> when none was given.</summary>
        [XmlIgnore]
        public SecureString MasterKey
        {
            get
            {
                if ((masterKey == null || masterKey.Length == 0) && !PromptForMasterKeyPassword && !string.IsNullOrEmpty(MasterKeyPassword))
                    return ToSecureString(MasterKeyPassword);

                return masterKey;
            }
            set { masterKey = value; }
        }

        #endregion

        #region Methods

        public override void Assign(BaseConnectionDataSource dataSource)
        {
            base.Assign(dataSource);

            var xmlDataSource = dataSource as BaseXmlConnectionDataSource;
            if (xmlDataSource == null)
                return;

            xmlDataSource.PromptForMasterKeyPassword = PromptForMasterKeyPassword;
            xmlDataSource.MasterKeyPassword = MasterKeyPassword;
            xmlDataSource.CompressContent = CompressContent;
        }

        public override void ClearCredentials()
        {
            base.ClearCredentials();
            masterKey = null;
        }

        /// <summary>Removes the connections given twice (same ID), keeping the last one, and the empty items.</summary>
        public static int DoRemove(List<Connection> connections)
        {
            if (connections == null)
                return 0;

            int count = connections.Count;
            var seen = new HashSet<Guid>();
            for (int i = connections.Count - 1; i >= 0; i--)
            {
                Connection connection = connections[i];
                if (connection == null || !seen.Add(connection.ID))
                    connections.RemoveAt(i);
            }

            return count - connections.Count;
        }

        /// <summary>Adds the connection, replacing the one with the same ID.</summary>
        public static void DoAdd(List<Connection> connections, Connection connection)
        {
            if (connections == null || connection == null)
                return;

            DoRemove(connections, connection);
            connections.Add(connection);
        }

        /// <summary>Writes the connections as the stored document.</summary>
        public string WriteXml(Connection[] connections)
        {
            string xml = SerializationManager.SaveObjectToString(connections ?? new Connection[0]);
            if (string.IsNullOrEmpty(xml))
                return xml;

            string key = FromSecureString(MasterKey);
            if (IsMasterKeyToBeAsked(key))
                throw new SecurityException("The data source is protected by a master key."); // the key asked was not given

            if (!string.IsNullOrEmpty(key))
                xml = EncryptedPrefix + EncryptionManager.EncryptWithSalt(MasterKeyCheck + xml, key, ID.ToString());

            if (CompressContent)
                xml = CompressedPrefix + Compress(xml);

            return SecondPassEncrypt(xml);
        }

        /// <summary>Reads the connections of a stored document.</summary>
        public Connection[] ReadXml(string xml)
        {
            xml = SecondPassDecrypt(xml);
            if (string.IsNullOrWhiteSpace(xml))
            {
                Loaded = true;
                return new Connection[0];
            }

            if (xml.StartsWith(CompressedPrefix, StringComparison.Ordinal))
                xml = Decompress(xml.Substring(CompressedPrefix.Length));

            if (xml.StartsWith(EncryptedPrefix, StringComparison.Ordinal))
            {
                string key = FromSecureString(MasterKey);
                if (IsMasterKeyToBeAsked(key))
                    return new Connection[0]; // the key is asked once the data source is read (ConnectionManager.OpenDataSource)

                if (string.IsNullOrEmpty(key))
                    throw new SecurityException("The data source is protected by a master key.");

                string decrypted;
                try
                {
                    decrypted = EncryptionManager.DecryptWithSalt(xml.Substring(EncryptedPrefix.Length), key, ID.ToString());
                }
                catch (System.Security.Cryptography.CryptographicException)
                {
                    decrypted = null;
                }

                if (decrypted == null || !decrypted.StartsWith(MasterKeyCheck, StringComparison.Ordinal))
                    throw new SecurityException("Invalid master key.");

                xml = decrypted.Substring(MasterKeyCheck.Length);
            }

            var connections = (Connection[])SerializationManager.LoadObjectFromString(xml, typeof(Connection[]));
            Loaded = true;
            return connections ?? new Connection[0];
        }

        /// <summary>Whether the master key is still to be asked: the user is prompted for it, and it was neither given nor saved.</summary>
        private bool IsMasterKeyToBeAsked(string key)
        {
            return string.IsNullOrEmpty(key) && PromptForMasterKeyPassword && string.IsNullOrWhiteSpace(MasterKeyPassword);
        }

        protected virtual string SecondPassEncrypt(string value)
        {
            return value;
        }

        protected virtual string SecondPassDecrypt(string value)
        {
            return value;
        }

        private static string Compress(string value)
        {
            byte[] data = Encoding.UTF8.GetBytes(value);
            using (var output = new MemoryStream())
            {
                using (var gzip = new GZipStream(output, CompressionMode.Compress))
                {
                    gzip.Write(data, 0, data.Length);
                }

                return Convert.ToBase64String(output.ToArray());
            }
        }

        private static string Decompress(string value)
        {
            using (var input = new MemoryStream(Convert.FromBase64String(value)))
            using (var gzip = new GZipStream(input, CompressionMode.Decompress))
            using (var reader = new StreamReader(gzip, Encoding.UTF8))
            {
                return reader.ReadToEnd();
            }
        }

        private static string FromSecureString(SecureString value)
        {
            if (value == null || value.Length == 0)
                return null;

            IntPtr ptr = Marshal.SecureStringToGlobalAllocUnicode(value);
            try
            {
                return Marshal.PtrToStringUni(ptr);
            }
            finally
            {
                Marshal.ZeroFreeGlobalAllocUnicode(ptr);
            }
        }

        private static SecureString ToSecureString(string value)
        {
            var result = new SecureString();
            foreach (char c in value)
                result.AppendChar(c);

            result.MakeReadOnly();
            return result;
        }

        #endregion
    }
}

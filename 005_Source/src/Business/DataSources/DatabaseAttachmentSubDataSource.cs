/*
 * Stores connection attachments in the parent database's ATTACHMENT table, building every
 * statement from the parent's table prefix and parameter helpers. Each row keeps the item
 * serialized as text in xContent, the encrypted bytes in xData, and copies of some item fields in
 * separate columns used for filtering. List queries go through the private GetAttachments helper,
 * which rebuilds each item from xContent with ReadAttachmentItem. GetDocument reads only the byte
 * column and decrypts it. SaveAttachment with data inserts a new row unless a row with that ID
 * exists, in which case it updates only the metadata. UpdateAttachment replaces the stored bytes
 * from a file.
 */
using System;
using System.Data;
using System.IO;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.Utils;

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    public class DatabaseAttachmentSubDataSource : AttachmentSubDataSource
    {
        /// <summary>
        /// Cast with as, so it yields null when the parent is of another type; the members below
        /// use it without a check and need a DatabaseConnectionDataSource parent.
        /// </summary>
        protected DatabaseConnectionDataSource DataSource
        {
            get { return Parent as DatabaseConnectionDataSource; }
        }

        /// <summary>
        /// Removes the single row whose ID matches, converting the ID with GetGuidValue into the
        /// parent's database form; a null item does nothing.
        /// </summary>
        public override void DeleteAttachment(AttachmentItem attachmentItem)
        {
            if (null == attachmentItem)
                return;

            IDbDataParameter[] param = new IDbDataParameter[1]
            {
                DataSource.CreateParameter("xID", DataSource.GetGuidValue(attachmentItem.ID))
            };

            DataSource.ExecuteNonQuery(string.Format("DELETE FROM {0}ATTACHMENT WHERE xId = @xId", DataSource.SQLTablePrefix), param);
        }

        /// <summary>
        /// Deletes all attachment rows of the connection inside the caller's transaction; an object
        /// that is not an IDbTransaction is passed on as null by the as cast.
        /// </summary>
        public override void DeleteAttachments(Connection connection, object transaction)
        {
            IDbDataParameter[] param = new IDbDataParameter[1]
            {
                DataSource.CreateParameter("xConnectionID", DataSource.GetGuidValue(connection.ID))
            };

            DataSource.ExecuteNonQuery(string.Format("DELETE FROM {0}ATTACHMENT WHERE xConnectionID = @xConnectionID", DataSource.SQLTablePrefix), transaction as IDbTransaction, param);
        }
        
        /// <summary>
        /// Has no filter on xIsPrivate or xPrivateSubType, so private attachments of any subtype
        /// come back too; a null connection gives null, and a connection with no rows gives an
        /// empty list.
        /// </summary>
        public override SortableBindingList<AttachmentItem> GetAttachments(Connection connection)
        {
            if (null == connection)
                return null;

            IDbDataParameter[] param = new IDbDataParameter[1]
            {
                DataSource.CreateParameter("xConnectionID", DataSource.GetGuidValue(connection.ID))
            };

            return GetAttachments(string.Format("SELECT xID, xCreatedByUser, xContent, xCreationDateTime, xData, xSize, xFlags, xGroupName, xSecurityGroup, xIsPrivate, xHistoryID, xPrivateSubType FROM {0}ATTACHMENT WHERE xConnectionID = @xConnectionID", DataSource.SQLTablePrefix), param);
        }
        
        /// <summary>
        /// The column name comes from SQLDataStreamID and the parameter marker from
        /// SQLParameterChar rather than a fixed @. A missing row or null bytes give null; otherwise
        /// the item passed in is used to decrypt the bytes.
        /// </summary>
        public override byte[] GetDocument(AttachmentItem attachmentItem)
        {
            if (null == attachmentItem)
                return null;

            IDbDataParameter[] param = new IDbDataParameter[1]
            {
                DataSource.CreateParameter("xID", DataSource.GetGuidValue(attachmentItem.ID))
            };

            byte[] data = DataSource.ExecuteScalar<byte[]>(string.Format(@"SELECT {2} FROM {0}ATTACHMENT WHERE xID = {1}xID",
                DataSource.SQLTablePrefix, DataSource.SQLParameterChar, DataSource.SQLDataStreamID), param);

            if (null == data)
                return null;

            return DecryptAttachment(attachmentItem, data);
        }

        /// <summary>
        /// The data-stream column of the matching row is read as a string and deserialized as an
        /// AttachmentItem rather than treated as file bytes; a null or empty value gives null. The
        /// enum subtype is converted to its stored string by AttachmentManager.
        /// </summary>
        public override AttachmentItem GetEmbeddedAttachment(string connectionID, PrivateAttachmentType privateSubType)
        {
            IDbDataParameter[] param = new IDbDataParameter[2]
            {
                DataSource.CreateParameter("xConnectionID", DataSource.GetGuidValue(connectionID)),
                DataSource.CreateParameter("xPrivateSubType", AttachmentManager.ToPrivateAttachmentTypeString(privateSubType))
            };

            string data = DataSource.ExecuteScalar<string>(string.Format(@"SELECT {2} FROM {0}ATTACHMENT WHERE xConnectionID = {1}xConnectionID AND xPrivateSubType = {1}xPrivateSubType",
                DataSource.SQLTablePrefix, DataSource.SQLParameterChar, DataSource.SQLDataStreamID), param);

            if (string.IsNullOrEmpty(data))
                return null;

            return SerializationManager.LoadObjectFromString<AttachmentItem>(data, false);
        }

        /// <summary>
        /// Same column list as GetAttachments, narrowed to one private subtype converted to its
        /// stored string.
        /// </summary>
        public override SortableBindingList<AttachmentItem> GetPrivateAttachments(Connection connection, PrivateAttachmentType privateSubType)
        {
            if (null == connection)
                return null;

            IDbDataParameter[] param = new IDbDataParameter[2]
            {
                DataSource.CreateParameter("xConnectionID", DataSource.GetGuidValue(connection.ID)),
                DataSource.CreateParameter("xPrivateSubType", AttachmentManager.ToPrivateAttachmentTypeString(privateSubType))
            };

            return GetAttachments(string.Format("SELECT xID, xCreatedByUser, xContent, xCreationDateTime, xData, xSize, xFlags, xGroupName, xSecurityGroup, xIsPrivate, xHistoryID, xPrivateSubType FROM {0}ATTACHMENT WHERE xConnectionID = @xConnectionID AND xPrivateSubType = @xPrivateSubType", DataSource.SQLTablePrefix), param);
        }

        /// <summary>
        /// Rows are sorted by xCreationDateTime descending, so element 0 is the newest; an empty
        /// list gives null. Here the subtype string is bound as given, without enum conversion.
        /// </summary>
        public override AttachmentItem GetLastPrivateAttachment(Connection connection, string privateSubType)
        {
            if (null == connection)
                return null;

            IDbDataParameter[] param = new IDbDataParameter[2]
            {
                DataSource.CreateParameter("xConnectionID", DataSource.GetGuidValue(connection.ID)),
                DataSource.CreateParameter("xPrivateSubType", privateSubType)
            };

            SortableBindingList<AttachmentItem> attachmentItems = GetAttachments(string.Format(@"SELECT DISTINCT xID, xCreatedByUser, xContent, xCreationDateTime, xData, xSize, xFlags, xGroupName, xSecurityGroup, xIsPrivate, xHistoryID, xPrivateSubType FROM {0}ATTACHMENT WHERE xConnectionID = @xConnectionID AND xPrivateSubType = @xPrivateSubType ORDER BY xCreationDateTime DESC",
                DataSource.SQLTablePrefix, DataSource.SQLParameterChar, DataSource.SQLDataStreamID), param);
            if (attachmentItems.Count > 0)
                return attachmentItems[0];

            return null;
        }

        public override void SaveAttachment(AttachmentItem attachmentItem, string fileName, byte[] data)
        {
            if (null == attachmentItem)
                return;
            
            // An existing ID takes the metadata-only update path, so the data and fileName
            // arguments are ignored.
            if (AttachmentExists(attachmentItem.ID))
            {
                SaveAttachment(attachmentItem);
                return;
            }
            
            // These fields are set before xContent is serialized, so the stored item carries them;
            // for example a fileName of "reports/a.txt" stores Filename "a.txt".
            attachmentItem.CreatedBy = SecurityManager.CurrentWindowsUserName;
            attachmentItem.Size = data.Length;
            attachmentItem.CreationDateTime = DateTime.UtcNow;
            if (!string.IsNullOrEmpty(fileName))
                attachmentItem.Filename = Path.GetFileName(fileName);

            // Encryption runs before the parameter array is built, so xContent serializes the item
            // as it stands after EncryptAttachment.
            var encData = EncryptAttachment(attachmentItem, data);

            // Size on the item holds the plain length while the xSize column gets the encrypted
            // length, and xFlags is always Encrypted; xLastModified and xCreationDateTime each
            // read their own UtcNow.
            IDbDataParameter[] param = new IDbDataParameter[]
            {
                DataSource.CreateParameter("xID", attachmentItem.ID),
                DataSource.CreateParameter("xConnectionID", attachmentItem.ConnectionID),
                DataSource.CreateParameter("xContent", SerializationManager.SaveObjectToString(attachmentItem)),
                DataSource.CreateParameter("xLastModified", DateTime.UtcNow),
                DataSource.CreateParameter("xCreationDateTime", DateTime.UtcNow),
                DataSource.CreateParameter("xCreatedByUser", SecurityManager.CurrentWindowsUserName),
                DataSource.CreateParameter("xData", encData),
                DataSource.CreateParameter("xSize", encData.Length),
                DataSource.CreateParameter("xFlags", AttachmentFlags.Encrypted),
                DataSource.CreateParameter("xGroupName", attachmentItem.GroupName),
                DataSource.CreateParameter("xSecurityGroup", attachmentItem.SecurityGroup),
                DataSource.CreateParameter("xIsPrivate", attachmentItem.IsPrivate),
                DataSource.CreateParameter("xHistoryID", DatabaseConnectionDataSource.ToDBGuid(attachmentItem.HistoryID)),
                DataSource.CreateParameter("xPrivateSubType", attachmentItem.PrivateSubType)
            };

            DataSource.ExecuteNonQuery(string.Format("INSERT INTO {0}ATTACHMENT (xID, xConnectionID, xContent, xLastModified, xCreationDateTime, xCreatedByUser, xData, xSize, xFlags, xGroupName, xSecurityGroup, xIsPrivate, xHistoryID, xPrivateSubType) VALUES (@xID, @xConnectionID, @xContent, @xLastModified, @xCreationDateTime, @xCreatedByUser, @xData, @xSize, @xFlags, @xGroupName, @xSecurityGroup, @xIsPrivate, @xHistoryID, @xPrivateSubType)", DataSource.SQLTablePrefix), param);
        }

        /// <summary>
        /// Rewrites xContent and the filter columns but leaves xData, xSize, xFlags and
        /// xCreationDateTime untouched; xCreatedByUser is overwritten with the current user.
        /// </summary>
        public override void SaveAttachment(AttachmentItem attachmentItem)
        {
            if (null == attachmentItem)
                return;

            IDbDataParameter[] param = new IDbDataParameter[10]
            {
                DataSource.CreateParameter("xConnectionID", DataSource.GetGuidValue(attachmentItem.ConnectionID)),
                DataSource.CreateParameter("xContent", SerializationManager.SaveObjectToString(attachmentItem)),
                DataSource.CreateParameter("xLastModified", DateTime.UtcNow),
                DataSource.CreateParameter("xCreatedByUser", SecurityManager.CurrentWindowsUserName),
                DataSource.CreateParameter("xGroupName", attachmentItem.GroupName),
                DataSource.CreateParameter("xSecurityGroup", DataSource.GetGuidValue(attachmentItem.SecurityGroup)),
                DataSource.CreateParameter("xIsPrivate", attachmentItem.IsPrivate),
                DataSource.CreateParameter("xHistoryID", DataSource.GetGuidValue(attachmentItem.HistoryID)),
                DataSource.CreateParameter("xPrivateSubType", attachmentItem.PrivateSubType),
                DataSource.CreateParameter("xID", DataSource.GetGuidValue(attachmentItem.ID))
            };

            DataSource.ExecuteNonQuery(string.Format("UPDATE {0}ATTACHMENT SET xConnectionID = @xConnectionID, xContent = @xContent, xLastModified = @xLastModified, xCreatedByUser = @xCreatedByUser, xGroupName = @xGroupName, xSecurityGroup = @xSecurityGroup, xIsPrivate = @xIsPrivate, xHistoryID = @xHistoryID, xPrivateSubType = @xPrivateSubType WHERE xID = @xID", DataSource.SQLTablePrefix), param);
        }

        /// <summary>
        /// The item must not be null. The file is read and encrypted first, and Filename and Size,
        /// the latter set to the encrypted length, are set before serialization, so xContent and
        /// xSize agree. The row is then updated including its bytes and flags.
        /// </summary>
        public override void UpdateAttachment(AttachmentItem attachmentItem, string attachmentPath)
        {
            byte[] data = EncryptAttachment(attachmentItem, Daldevel.Utils.FileUtils.ReadAllBytes(attachmentPath));
            attachmentItem.Filename = Path.GetFileName(attachmentPath);
            attachmentItem.Size = data.Length;

            IDbDataParameter[] param = new IDbDataParameter[]
            {
                DataSource.CreateParameter("xConnectionID", DataSource.GetGuidValue(attachmentItem.ConnectionID)),
                DataSource.CreateParameter("xContent", SerializationManager.SaveObjectToString(attachmentItem)),
                DataSource.CreateParameter("xLastModified", DateTime.UtcNow),
                DataSource.CreateParameter("xSize", data.Length),
                DataSource.CreateParameter("xFlags", AttachmentFlags.Encrypted),
                DataSource.CreateParameter("xCreatedByUser", SecurityManager.CurrentWindowsUserName),
                DataSource.CreateParameter("xData", data),
                DataSource.CreateParameter("xGroupName", attachmentItem.GroupName),
                DataSource.CreateParameter("xSecurityGroup", attachmentItem.SecurityGroup),
                DataSource.CreateParameter("xIsPrivate", attachmentItem.IsPrivate),
                DataSource.CreateParameter("xHistoryID", DataSource.GetGuidValue(attachmentItem.HistoryID)),
                DataSource.CreateParameter("xPrivateSubType", attachmentItem.PrivateSubType),
                DataSource.CreateParameter("xID", DataSource.GetGuidValue(attachmentItem.ID))
            };

            DataSource.ExecuteNonQuery(string.Format("UPDATE {0}ATTACHMENT SET xConnectionID = @xConnectionID, xContent = @xContent, xLastModified = @xLastModified, xSize = @xSize, xFlags = @xFlags, xCreatedByUser = @xCreatedByUser, xData = @xData, xGroupName = @xGroupName, xSecurityGroup = @xSecurityGroup, xIsPrivate = @xIsPrivate, xHistoryID = @xHistoryID, xPrivateSubType = @xPrivateSubType WHERE xID = @xID", DataSource.SQLTablePrefix), param);
        }

        /// <summary>
        /// Counts rows with the ID, and any count above zero means the row exists; SaveAttachment
        /// relies on this to choose insert or update.
        /// </summary>
        protected virtual bool AttachmentExists(Guid attachmentID)
        {
            IDbDataParameter[] param = new IDbDataParameter[]
            {
                DataSource.CreateParameter("xID", DataSource.GetGuidValue(attachmentID))
            };

            int count = DataSource.ExecuteScalar(string.Format("SELECT COUNT(*) FROM {0}ATTACHMENT WHERE xID = @xID", DataSource.SQLTablePrefix), param);

            return count > 0;
        }

        /// <summary>
        /// The SecurityGroup column overrides the value deserialized from xContent; a null, DBNull
        /// or empty column gives Guid.Empty.
        /// </summary>
        private static AttachmentItem ReadAttachmentItem(DataRow row)
        {
            var attachmentItem = SerializationManager.LoadObjectFromString<AttachmentItem>(row["xContent"].ToString(), false);
            var securityGroupID = Guid.Empty;
            if (!row["xSecurityGroup"].IsNullOrDBNullOrEmpty())
            {
                securityGroupID = row["xSecurityGroup"].ToString().ToGuid();
            }
            attachmentItem.SecurityGroup = securityGroupID;
            return attachmentItem;
        }

        /// <summary>
        /// Runs the query on the parent and maps each row through ReadAttachmentItem; no rows give
        /// an empty list, not null.
        /// </summary>
        private SortableBindingList<AttachmentItem> GetAttachments(string sql, IDbDataParameter[] param)
        {
            DataTable dataTable = DataSource.GetData(sql, param);
            SortableBindingList<AttachmentItem> list = new SortableBindingList<AttachmentItem>();

            foreach (DataRow row in dataTable.Rows)
            {
                list.Add(ReadAttachmentItem(row));
            }

            return list;
        }
    }
}

/*
 * Stores and loads connection handbook pages and their history rows in SQL tables whose names
 * start with the parent data source's table prefix. Each write method builds a statement, binds
 * the page fields as named parameters through the parent, and runs it as a non-query. Each read
 * method runs a SELECT and turns every returned row into an object through one of the two private
 * row parsers. All database work goes through the parent, reached by casting Parent, so the class
 * works only under a DatabaseConnectionDataSource. Write methods ignore null input, and read
 * methods return null for it.
 */
using Daldevel.RemoteDesktopManager.Business.Connections;

using Daldevel.Utils;

using System;
using System.Collections.Generic;
using System.Data;

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    /// <summary>
    /// Handbook storage backed by the database connection data source. Table names are interpolated
    /// from the prefix, while every value is bound as a parameter.
    /// </summary>
    public class DatabaseHandbookSubDataSource : HandbookSubDataSource
    {

        /// <summary>
        /// True only when Parent is a DatabaseConnectionDataSource. Callers should check this
        /// before calling any method below, because each one dereferences DataSource without a null
        /// check.
        /// </summary>
        public override bool IsSupported => this.DataSource != null;

        public override bool SearchSupported => this.DataSource != null;

        /// <summary>
        /// Because this uses an 'as' cast, it yields null rather than throwing when Parent is null
        /// or of another type, and the Supported flags read that null.
        /// </summary>
        protected DatabaseConnectionDataSource DataSource => this.Parent as DatabaseConnectionDataSource;

        /// <summary>
        /// Inserts one page row with every field taken from the object, including its ID, so the
        /// caller must supply the key before the call.
        /// </summary>
        public override void CreateHandbookPage(ConnectionHandbookPage handbook)
        {
            if (handbook == null)
                return; ;

            // The backtick-quoted column names are literal identifiers. The two row parsers read
            // the same names as DataRow keys, so a renamed column has to be changed in the INSERT,
            // the UPDATE and the parsers together.
            var sql = $@"
INSERT
INTO `{DataSource.SQLTablePrefix}_handbookpage` (
    `ConnectionHandbookPageID`,
    `ConnectionID`,
    `Name`,
    `Data`,
    `SortPriority`,
    `HandbookDefault`,
    `CreationDate`,
    `CreationUser`,
    `CreationLoginUser`,
    `ModifiedDate/*ModifiedDateTime*/`,
    `ModifiedUser`,
    `ModifiedLoginUser`
) 
VALUES (
    /*ConnectionHandbookPageID*/ @ID,
    /*ConnectionID*/ @ConnectionID,
    /*Name*/ @Name,
    /*Data*/ @Data,
    /*SortPriority*/ @SortPriority,
    /*HandbookDefault*/ @Default,
    /*CreationDate*/ @CreationDate,
    /*CreationUser*/ @CreationUsername,
    /*CreationLoginUser*/ @CreationLoggedUsername,
    /*ModifiedDate*/ @ModifiedDate,
    /*ModifiedUser*/ @ModifiedUsername,
    /*ModifiedLoginUser*/ @ModifiedLoggedUsername);
";

            // Each placeholder in the VALUES list needs a parameter with the same name. A name
            // added to one side only leaves the statement with an unbound or unused parameter.
            List<IDbDataParameter> parameters = new List<IDbDataParameter>();

            parameters.Add(this.DataSource.CreateParameter("@ID", handbook.ID));
            parameters.Add(this.DataSource.CreateParameter("@ConnectionID", handbook.ConnectionID));
            parameters.Add(this.DataSource.CreateParameter("@Name", handbook.Name));
            parameters.Add(this.DataSource.CreateParameter("@Data", handbook.Data));
            parameters.Add(this.DataSource.CreateParameter("@SortPriority", handbook.SortPriority));
            parameters.Add(this.DataSource.CreateParameter("@Default", handbook.Default));
            parameters.Add(this.DataSource.CreateParameter("@CreationDate", handbook.CreationDate));
            parameters.Add(this.DataSource.CreateParameter("@CreationUsername", handbook.CreationUsername));
            parameters.Add(this.DataSource.CreateParameter("@CreationLoggedUsername", handbook.CreationLoggedUsername));
            parameters.Add(this.DataSource.CreateParameter("@ModifiedDate", handbook.ModifiedDate));
            parameters.Add(this.DataSource.CreateParameter("@ModifiedUsername", handbook.ModifiedUsername));
            parameters.Add(this.DataSource.CreateParameter("@ModifiedLoggedUsername", handbook.ModifiedLoggedUsername));

            this.DataSource.ExecuteNonQuery(sql, parameters.ToArray());
        }

        /// <summary>
        /// Removes the page row whose key matches the page's ID. The object's other fields are not
        /// used, and an ID with no matching row changes nothing.
        /// </summary>
        public override void DeleteHandbookPage(ConnectionHandbookPage handbook)
        {
            if (handbook == null)
                return;

            var sql = $@"
DELETE 
FROM `{DataSource.SQLTablePrefix}_handbookpage` 
WHERE `ConnectionHandbookPageID` = @ID";

            var parameters = new IDbDataParameter[]
            {
                this.DataSource.CreateParameter("@ID", handbook.ID),
            };

            this.DataSource.ExecuteNonQuery(sql, parameters);
        }

        /// <summary>
        /// Removes one history row by its own history ID and leaves the page it belongs to
        /// untouched.
        /// </summary>
        public override void DeleteHandbookPageHistory(ConnectionHandbookPageHistory handbookPageHistory)
        {
            if (handbookPageHistory == null)
                return;

            var sql = $@"
DELETE 
FROM `{DataSource.SQLTablePrefix}_handbookpagehistory` 
WHERE `ConnectionHandbookPageHistoryID` = @ID";

            var parameters = new IDbDataParameter[]
            {
                this.DataSource.CreateParameter("@ID", handbookPageHistory.ID),
            };

            this.DataSource.ExecuteNonQuery(sql, parameters);
        }

        /// <summary>
        /// Returns every page of the connection, or an empty array when it has none. Null comes
        /// back when the connection is null or when the parent's GetData returns no table.
        /// </summary>
        public override ConnectionHandbookPage[] GetHandbookPages(Connection connection)
        {
            if (connection == null)
                return null;

            var sql = $@"
SELECT * 
FROM `{DataSource.SQLTablePrefix}_handbookpage` 
WHERE `ConnectionID` = @ConnectionID;
";

            IDbDataParameter[] parameters = new IDbDataParameter[]
            {
                this.DataSource.CreateParameter("@ConnectionID", this.DataSource.GetGuidValue(connection.ID)),
            };

            var dt = this.DataSource.GetData(sql, parameters);

            if (dt is null)
                return null;

            var list = new List<ConnectionHandbookPage>();

            foreach (DataRow row in dt.Rows)
            {
                list.Add(ParseHandbookPageFromRow(row));
            }

            return list.ToArray();
        }

        /// <summary>
        /// Works like GetHandbookPages but reads the history table and uses the history parser,
        /// which expects the HistoryType and page-ID columns.
        /// </summary>
        public override ConnectionHandbookPageHistory[] GetHandbookPagesHistory(Connection connection)
        {
            if (connection == null) 
                return null;

            var sql = $@"
SELECT * 
FROM `{DataSource.SQLTablePrefix}_handbookpagehistory` 
WHERE `ConnectionID` = @ConnectionID;
";

            IDbDataParameter[] parameters = new IDbDataParameter[]
            {
                this.DataSource.CreateParameter("@ConnectionID", this.DataSource.GetGuidValue(connection.ID)),
            };

            var dt = this.DataSource.GetData(sql, parameters);

            if (dt is null)
                return null;

            var list = new List<ConnectionHandbookPageHistory>();

            foreach (DataRow row in dt.Rows)
            {
                list.Add(ParseHandbookPageHistoryFromRow(row));
            }

            return list.ToArray();
        }

        /// <summary>
        /// Full-text style lookup over page contents across all connections. A null or empty filter
        /// returns null instead of matching every page.
        /// </summary>
        public override ConnectionHandbookPage[] GetHandbookPagesWithDataFilter(string filter)
        {
            if (string.IsNullOrEmpty(filter))
                return null;

            // Wraps the text for a substring match. For example, "vpn" becomes "%vpn%", which
            // matches any Data value that contains vpn anywhere.
            filter = $"%{filter}%";

            var sql = $@"
SELECT * 
FROM `{DataSource.SQLTablePrefix}_handbookpage` 
WHERE `Data` LIKE @filter;
";

            IDbDataParameter[] parameters = new IDbDataParameter[]
            {
                this.DataSource.CreateParameter("@filter", filter),
            };

            var dt = this.DataSource.GetData(sql, parameters);

            if (dt is null)
                return null;

            var list = new List<ConnectionHandbookPage>();

            foreach (DataRow row in dt.Rows)
            {
                list.Add(ParseHandbookPageFromRow(row));
            }

            return list.ToArray();
        }

        /// <summary>
        /// Overwrites every stored column of the page identified by its ID, including the creation
        /// fields. The object should therefore carry the original creation values, or the update
        /// replaces them.
        /// </summary>
        public override void UpdateHandbookPage(ConnectionHandbookPage handbookPage)
        {
            if (handbookPage == null)
                return;

            var sql = $@"
UPDATE `{DataSource.SQLTablePrefix}_handbookpage` 
SET 
    `ConnectionID` = @ConnectionID,
    `Name` = @Name,
    `Data` = @Data,
    `SortPriority` = @SortPriority,
    `HandbookDefault` = @Default,
    `CreationDate` = @CreationDate,
    `CreationUser` = @CreationUsername,
    `CreationLoginUser` = @CreationLoggedUsername,
    `ModifiedDate/*ModifiedDateTime*/` = @ModifiedDate,
    `ModifiedUser` = @ModifiedUsername,
    `ModifiedLoginUser` = @ModifiedLoggedUsername
WHERE `ConnectionHandbookPageID` = @ID;
";

            List<IDbDataParameter> parameters = new List<IDbDataParameter>();

            parameters.Add(this.DataSource.CreateParameter("@ConnectionID", handbookPage.ConnectionID));
            parameters.Add(this.DataSource.CreateParameter("@Name", handbookPage.Name));
            parameters.Add(this.DataSource.CreateParameter("@Data", handbookPage.Data));
            parameters.Add(this.DataSource.CreateParameter("@SortPriority", handbookPage.SortPriority));
            parameters.Add(this.DataSource.CreateParameter("@Default", handbookPage.Default));
            parameters.Add(this.DataSource.CreateParameter("@CreationDate", handbookPage.CreationDate));
            parameters.Add(this.DataSource.CreateParameter("@CreationUsername", handbookPage.CreationUsername));
            parameters.Add(this.DataSource.CreateParameter("@CreationLoggedUsername", handbookPage.CreationLoggedUsername));
            parameters.Add(this.DataSource.CreateParameter("@ModifiedDate", handbookPage.ModifiedDate));
            parameters.Add(this.DataSource.CreateParameter("@ModifiedUsername", handbookPage.ModifiedUsername));
            parameters.Add(this.DataSource.CreateParameter("@ModifiedLoggedUsername", handbookPage.ModifiedLoggedUsername));
            // The key is bound last to match its place in the WHERE clause. It selects the row and
            // is not itself updated.
            parameters.Add(this.DataSource.CreateParameter("@ID", handbookPage.ID));

            this.DataSource.ExecuteNonQuery(sql, parameters.ToArray());
        }

        /// <summary>
        /// Builds a page from a row that has all the page table's columns. Every field is assigned
        /// only when its cell is not null, DBNull or empty, so missing values keep whatever the new
        /// object's defaults are.
        /// </summary>
        private static ConnectionHandbookPage ParseHandbookPageFromRow(DataRow row)
        {
            var page = new ConnectionHandbookPage();

            if (!row["ConnectionHandbookPageID"].IsNullOrDBNullOrEmpty())
            {
                page.ID = row["ConnectionHandbookPageID"].ToString();
            }

            if (!row["ConnectionID"].IsNullOrDBNullOrEmpty())
            {
                page.ConnectionID = row["ConnectionID"].ToString();
            }

            if (!row["Name"].IsNullOrDBNullOrEmpty())
            {
                page.Name = row["Name"].ToString();
            }

            if (!row["Data"].IsNullOrDBNullOrEmpty())
            {
                page.Data = row["Data"].ToString();
            }

            if (!row["SortPriority"].IsNullOrDBNullOrEmpty())
            {
                // Unboxing with a direct cast needs the cell to hold a 32-bit int. A column that
                // the provider returns as another numeric type would throw InvalidCastException
                // here.
                page.SortPriority = (int)row["SortPriority"];
            }

            if (!row["HandbookDefault"].IsNullOrDBNullOrEmpty())
            {
                // Convert.ToBoolean accepts numeric cells, where any nonzero value such as 1 gives
                // true and 0 gives false, as well as the strings "True" and "False".
                page.Default = Convert.ToBoolean(row["HandbookDefault"]);
            }


            if (!row["CreationDate"].IsNullOrDBNullOrEmpty())
            {
                // The date makes a round trip through its string form. DateTime.Parse reads it
                // with the current culture, so the text must be in a format that culture can
                // parse.
                page.CreationDate = DateTime.Parse(row["CreationDate"].ToString());
            }

            if (!row["CreationUser"].IsNullOrDBNullOrEmpty())
            {
                page.CreationUsername = row["CreationUser"].ToString();
            }

            if (!row["CreationLoginUser"].IsNullOrDBNullOrEmpty())
            {
                page.CreationLoggedUsername = row["CreationLoginUser"].ToString();
            }

            // This key must stay identical to the quoted column name used in the INSERT and UPDATE
            // statements.
            if (!row["ModifiedDate/*ModifiedDateTime*/"].IsNullOrDBNullOrEmpty())
            {
                page.ModifiedDate = DateTime.Parse(row["ModifiedDate/*ModifiedDateTime*/"].ToString());
            }

            if (!row["ModifiedUser"].IsNullOrDBNullOrEmpty())
            {
                page.ModifiedUsername = row["ModifiedUser"].ToString();
            }


            if (!row["ModifiedLoginUser"].IsNullOrDBNullOrEmpty())
            {
                page.ModifiedLoggedUsername = row["ModifiedLoginUser"].ToString();
            }

            return page;
        }

        /// <summary>
        /// Builds a history entry. Unlike a page, it carries the owning page ID and a HistoryType,
        /// and it has only the modified-by fields, with no creation fields or sort and default
        /// flags.
        /// </summary>
        private static ConnectionHandbookPageHistory ParseHandbookPageHistoryFromRow(DataRow row)
        {
            var history = new ConnectionHandbookPageHistory();

            if (!row["ConnectionHandbookPageHistoryID"].IsNullOrDBNullOrEmpty())
            {
                history.ID = row["ConnectionHandbookPageHistoryID"].ToString();
            }

            if (!row["ConnectionHandbookPageID"].IsNullOrDBNullOrEmpty())
            {
                history.ConnectionHandbookPageID = row["ConnectionHandbookPageID"].ToString();
            }

            if (!row["ConnectionID"].IsNullOrDBNullOrEmpty())
            {
                history.ConnectionID = row["ConnectionID"].ToString();
            }

            if (!row["Name"].IsNullOrDBNullOrEmpty())
            {
                history.Name = row["Name"].ToString();
            }

            if (!row["Data"].IsNullOrDBNullOrEmpty())
            {
                history.Data = row["Data"].ToString();
            }

            if (!row["ModifiedDate/*ModifiedDateTime*/"].IsNullOrDBNullOrEmpty())
            {
                history.ModifiedDate = DateTime.Parse(row["ModifiedDate/*ModifiedDateTime*/"].ToString());
            }

            if (!row["ModifiedUser"].IsNullOrDBNullOrEmpty())
            {
                history.ModifiedUsername = row["ModifiedUser"].ToString();
            }


            if (!row["ModifiedLoginUser"].IsNullOrDBNullOrEmpty())
            {
                history.ModifiedLoggedUsername = row["ModifiedLoginUser"].ToString();
            }

            if (!row["HistoryType"].IsNullOrDBNullOrEmpty())
            {
                // HistoryType is kept as the raw text of the cell, with no conversion or
                // validation.
                history.HistoryType = row["HistoryType"].ToString();
            }

            return history;
        }

    }
}

/*
 * Marks the SQL Server log sub-source as supporting every log feature listed here. It also narrows
 * log queries to a repository through the conditions and parameters lists that the base class
 * passes in.
 */
using System.Collections.Generic;
using System.Data;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    public class SQLServerLogSubDataSource : DatabaseLogSubDataSource
    {
        public override bool IsAdministrationLogSupported => true;
        public override bool IsSessionRecordingSupported => true;
        public override bool IsSupported => true;
        public override bool IsTicketNumberSupported => true;
        public override bool IsVersionHistoryDeleteSupported => true;
        public override bool IsVersionHistorySupported => true;

        protected SQLServerConnectionDataSource DataSource => this.Parent as SQLServerConnectionDataSource;

        protected override void AddCustomWhereFilters(LogServerFilter filter, List<string> conditions, List<IDbDataParameter> dbDataParameters)
        {
            // The repository condition is skipped only in RDMS mode when no repository ID is
            // given.
            if (!this.DataSource.IsRDMSMode || !string.IsNullOrEmpty(filter.RepositoryID))
            {
                // A row passes if its EventAppliesTo differs from the default repository ID, or if
                // its repository GUID matches @RepositoryID.
                conditions.Add("(((EventAppliesTo != @IsRepositoryEvent) OR (ConnectionRepositoryGuid = @RepositoryID)))");
                dbDataParameters.Add(this.DataSource.CreateParameter("@IsRepositoryEvent", ConnectionDefinitionManager.DefaultRepositoryID));
                // A null or blank RepositoryID falls back to the default repository. For example,
                // outside RDMS mode with no repository given, only default-repository events
                // match.
                dbDataParameters.Add(this.DataSource.CreateParameter("@RepositoryID", ToDBGuid(string.IsNullOrWhiteSpace(filter.RepositoryID) ? ConnectionDefinitionManager.DefaultRepositoryID.ToString() : filter.RepositoryID)));
            }
        }
    }
}

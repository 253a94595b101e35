using Daldevel.RemoteDesktopManager.Business.Connections;

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    /// <summary>
    /// Handbook part of a data source: the handbook pages of the entries and their history.
    /// </summary>
    public class HandbookSubDataSource : SubDataSource
    {
        public virtual bool SearchSupported
        {
            get { return false; }
        }

        public virtual ConnectionHandbookPage[] GetHandbookPages(Connection connection)
        {
            return new ConnectionHandbookPage[0];
        }

        public virtual ConnectionHandbookPage[] GetHandbookPagesWithDataFilter(string filter)
        {
            return new ConnectionHandbookPage[0];
        }

        public virtual ConnectionHandbookPageHistory[] GetHandbookPagesHistory(Connection connection)
        {
            return new ConnectionHandbookPageHistory[0];
        }

        public virtual void CreateHandbookPage(ConnectionHandbookPage handbook)
        {
        }

        public virtual void UpdateHandbookPage(ConnectionHandbookPage handbookPage)
        {
        }

        public virtual void UpdateHandbookPageSummaries(ConnectionHandbookPageSummary[] summaries)
        {
        }

        public virtual void DeleteHandbookPage(ConnectionHandbookPage handbook)
        {
        }

        public virtual void DeleteHandbookPageHistory(ConnectionHandbookPageHistory handbookPageHistory)
        {
        }
    }
}

/*
 * Manages connection handbook pages by passing each create, update, delete and read call to the
 * client of the parent RDMS data source, which it reaches through the DataSource property. The
 * write methods return early on null input or an empty summary array, and raise an exception when
 * the client replies with null. The feature flags ask the parent data source whether its server
 * version supports them.
 */
using System;
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.RemoteDesktopManager.Business.Entities;
using Daldevel.RemoteDesktopManager.Business.Connections;

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    public class RDMSHandbookSubDataSource : HandbookSubDataSource
    {
        public override void CreateHandbookPage(Daldevel.RemoteDesktopManager.Business.Connections.ConnectionHandbookPage handbook)
        {
            if (handbook == null)
                return;

            // A null reply from the client counts as a failed save and becomes an exception; any
            // non-null reply is discarded.
            if (DataSource.Client.CreateConnectionHandbookPage(handbook) == null)
                throw new Exception(global::k.a(82282));
        }

        public override void UpdateHandbookPage(Daldevel.RemoteDesktopManager.Business.Connections.ConnectionHandbookPage handbookPage)
        {
            if (handbookPage == null)
                return;

            if (DataSource.Client.UpdateConnectionHandbookPage(handbookPage) == null)
                throw new Exception(global::k.a(82282));
        }

        public override void UpdateHandbookPageSummaries(ConnectionHandbookPageSummary[] summaries)
        {
            // An empty array skips the client call, so no request is sent and the reply check
            // cannot throw.
            if (summaries.Length == 0)
                return;

            if (DataSource.Client.UpdateConnectionHandbookPageSummaries(summaries) == null)
                throw new Exception(global::k.a(82282));
        }

        public override bool IsSupported
        {
            // The parent's version check decides support, so the result can differ between
            // servers.
            get { return DataSource.IsSupportedSinceVersion(global::k.a(82297), global::l.c(4) != 0); }
        }

        public override bool SearchSupported
        {
            get
            {
                return DataSource.IsSupportedSinceVersion(global::k.a(82289), global::l.c(4) != 0);
            }
        }

        protected RDMSConnectionDataSource DataSource
        { 
            get
            {
                // The as cast gives null when Parent is another kind of data source, and every
                // member that reaches Client would then fail.
                return this.Parent as RDMSConnectionDataSource;
            }
        }

        public override void DeleteHandbookPage(ConnectionHandbookPage handbook)
        {
            if (handbook == null)
                return;

            // The page ID is converted to a Guid here, while history deletion below passes its ID
            // unchanged.
            DataSource.Client.DeleteConnectionHandbookPage(new Guid(handbook.ID));
        }

        public override void DeleteHandbookPageHistory(ConnectionHandbookPageHistory handbookPageHistory)
        {
            if (handbookPageHistory == null)
                return;

            DataSource.Client.DeleteConnectionHandbookHistory(handbookPageHistory.ID);
        }

        public override ConnectionHandbookPage[] GetHandbookPages(Connection connection)
        {
            return DataSource.Client.GetConnectionHandbookPages(connection.ID);
        }

        public override ConnectionHandbookPageHistory[] GetHandbookPagesHistory(Connection connection)
        {
            // A null connection returns null without calling the client.
            if (connection == null)
                return null;

            return DataSource.Client.GetConnectionHandbookPagesHistory(connection.ID);
        }

        public override ConnectionHandbookPage[] GetHandbookPagesWithDataFilter(string filter)
        {
            return DataSource.Client.GetHandbookPagesWithDataFilter(filter);
        }
    }
}

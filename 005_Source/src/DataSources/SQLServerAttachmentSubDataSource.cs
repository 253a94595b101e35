/*
 * Reports SQL Server attachments, including private ones, as supported and exposes the parent as a
 * SQL Server data source.
 */
namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    public class SQLServerAttachmentSubDataSource : DatabaseAttachmentSubDataSource
    {
        public override bool IsPrivateAttachmentSupported => true;

        public override bool IsSupported => true;

        protected SQLServerConnectionDataSource DataSource => this.Parent as SQLServerConnectionDataSource;
    }
}

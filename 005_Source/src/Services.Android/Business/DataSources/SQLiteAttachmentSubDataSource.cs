using Android.Database.Sqlite;
using Daldevel.RemoteDesktopManager.Business.Attachments;
using Daldevel.RemoteDesktopManager.Tools;

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    public class SQLiteAttachmentSubDataSource : DatabaseAttachmentSubDataSource
    {
        public override bool IsPrivateAttachmentSupported { get { return true; } }
        public override bool IsSupported { get { return true; } }
    }
}


/*
 * Derives from DatabaseAttachmentSubDataSource and reports both support flags as true; everything
 * else comes from the base class.
 */
namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    public class SQLiteAttachmentSubDataSource : DatabaseAttachmentSubDataSource
    {
        public override bool IsPrivateAttachmentSupported { get { return true; } }
        public override bool IsSupported { get { return true; } }
    }
}

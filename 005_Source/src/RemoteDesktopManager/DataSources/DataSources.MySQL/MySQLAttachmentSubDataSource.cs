/*
 * Declares a MySQL attachment sub data source that reports attachments, including private
 * attachments, as unsupported.
 */
using System.Xml.Serialization;
using Newtonsoft.Json;

namespace Daldevel.RemoteDesktopManager.Business.DataSources
{
    public class MySQLAttachmentSubDataSource : DatabaseAttachmentSubDataSource
    {
        public override bool IsPrivateAttachmentSupported => false;

        public override bool IsSupported => false;
    }
}

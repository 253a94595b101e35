/*
 * Exposes the document-type manager through the IDocumentTypeService interface. Each member
 * forwards straight to the static DocumentTypeManager with the same arguments, so lookups, filters
 * and exports behave exactly as the manager's. The class keeps no state of its own. ServiceName
 * returns a fixed name for the service.
 */
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Services.ServiceStack
{
    public class DocumentTypeService : IDocumentTypeService
    {
        /// <summary>
        /// Reads the manager's array on every access rather than keeping a copy, so callers see
        /// whatever the manager holds at that moment.
        /// </summary>
        public DocumentTypeDescriptor[] Descriptors => DocumentTypeManager.Descriptors;

        public string ServiceName => "DocumentTypeService";
        /// <summary>
        /// Hands back the same DocumentTypeDescriptor array typed as IConnectionTypeDescriptor[]
        /// through array covariance. Storing an element of another descriptor type into it would
        /// throw ArrayTypeMismatchException.
        /// </summary>
        IConnectionTypeDescriptor[] IBaseConnectionTypeService.Descriptors => Descriptors;

        #region IDocumentTypeService Members

        public byte[] ExportDocumentToBytes(Connection connection)
        {
            return DocumentTypeManager.ExportDocumentToBytes(connection);
        }

        public string ExportDocumentToString(Connection connection)
        {
            return DocumentTypeManager.ExportDocumentToString(connection);
        }

        public DocumentTypeDescriptor Find(Connection connection)
        {
            return DocumentTypeManager.Find(connection);
        }

        public DocumentTypeDescriptor Find(DocumentConnectionType connectionType, string connectionSubType)
        {
            return DocumentTypeManager.Find(connectionType, connectionSubType);
        }

        public string[] GetFilter(DocumentConnectionType documentConnectionType, string connectionSubType)
        {
            return DocumentTypeManager.GetFilter(documentConnectionType, connectionSubType);
        }

        public string[] GetFilter(Connection connection)
        {
            return DocumentTypeManager.GetFilter(connection);
        }

        public string GetTypeID(DocumentConnectionType connectionType, string connectionSubType)
        {
            return DocumentTypeManager.GetTypeID(connectionType, connectionSubType);
        }

        public bool IsEmbeddedDataInAttachment(Connection connection)
        {
            return DocumentTypeManager.IsEmbeddedDataInAttachment(connection);
        }

        public string PrepareDocument(Connection connection)
        {
            // Always passes true as the manager's second argument, so callers of this service
            // cannot choose that option.
            return DocumentTypeManager.PrepareDocument(connection, true);
        }

        #endregion
    }
}

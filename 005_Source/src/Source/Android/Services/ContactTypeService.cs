/*
 * Wraps the static ContactTypeManager as a contact-type service, forwarding lookups with their
 * arguments unchanged; the class holds no state of its own.
 */
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Services
{
    public class ContactTypeService : IContactTypeService
    {
        public IConnectionTypeDescriptor[] Descriptors => ContactTypeManager.Descriptors;

        /// <summary>
        /// Both explicit interface versions cast the shared IConnectionTypeDescriptor[] to
        /// ContactTypeDescriptor[]. By array covariance, the cast succeeds only if the manager
        /// created the array with that element type or a derived one; otherwise it throws
        /// InvalidCastException.
        /// </summary>
        ContactTypeDescriptor[] IBaseConnectionTypeService<ContactConnectionType, ContactTypeDescriptor>.Descriptors => (ContactTypeDescriptor[])Descriptors;

        ContactTypeDescriptor[] IContactTypeService.Descriptors => (ContactTypeDescriptor[])Descriptors;

        public string ServiceName => "ContactTypeService";

        public ContactTypeDescriptor Find(ContactConnectionType connectionType, string connectionSubType)
        {
            return ContactTypeManager.Find(connectionType, connectionSubType);
        }

        public string GetTypeID(ContactConnectionType connectionType, string connectionSubType)
        {
            return ContactTypeManager.GetTypeID(connectionType, connectionSubType);
        }
    }
}

/*
 * Exposes template handling as an ITemplateService instance by forwarding every member except
 * ServiceName to the static TemplateManager. Callers that depend on the interface therefore reach
 * the same shared template state that TemplateManager holds. The class keeps no fields of its own,
 * and each call passes its arguments through unchanged, except CreateFromTemplate, which fixes one
 * argument. Any state or call-order rules therefore come from TemplateManager, not from this
 * class.
 */
using Daldevel.RemoteDesktopManager.Business.DataSources;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager.Services
{
    public class TemplateService : ITemplateService
    {
        /// <summary>
        /// Read from TemplateManager on every access with nothing cached here, so if the manager
        /// replaces its list, the next read returns the new one; the same holds for SharedTemplates
        /// and Templates.
        /// </summary>
        public SortableBindingList<Connection> LocalTemplates => TemplateManager.LocalTemplates;

        /// <summary>
        /// Fixed label that is independent of any template state.
        /// </summary>
        public string ServiceName => "Template Service";

        public SortableBindingList<Connection> SharedTemplates => TemplateManager.SharedTemplates;

        public SortableBindingList<Connection> Templates => TemplateManager.Templates;

        public void AddLocalTemplate(Connection connection)
        {
            TemplateManager.AddLocalTemplate(connection);
        }

        /// <summary>
        /// addConnection defaults to true and is forwarded exactly as given.
        /// </summary>
        public void AddSharedTemplate(Connection connection,bool addConnection = true)
        {
            TemplateManager.AddSharedTemplate(connection, addConnection);
        }

        /// <summary>
        /// When a caller passes only destination and source, applyVPN and applyCustomImage are
        /// false and the other nine flags are true; all eleven arguments are forwarded in the same
        /// order.
        /// </summary>
        public void ApplySpecificSettingsToTemplate(Connection destination, Connection source, bool applyHost = true, bool applyUsername = true, bool applyDomain = true, bool applyPassword = true, bool applyDescription = true, bool applyGroup = true, bool applyVPN = false, bool applyInformation = true, bool applyCustomImage = false)
        {
            TemplateManager.ApplySpecificSettingsToTemplate(destination, source, applyHost, applyUsername, applyDomain, applyPassword, applyDescription, applyGroup, applyVPN, applyInformation, applyCustomImage);
        }

        /// <summary>
        /// The string-keyed overloads accept a reset flag that defaults to false; the enum-typed
        /// overloads below take no reset argument, so they never forward a reset request.
        /// </summary>
        public Connection CreateDefaultTypeTemplate(string defaultTemplateTypeId, bool allowNull, string currentGroup, bool reset = false)
        {
            return TemplateManager.CreateDefaultTypeTemplate(defaultTemplateTypeId, allowNull, currentGroup, reset);
        }

        public Connection CreateDefaultTypeTemplate(string defaultTemplateTypeId, string subTemplateId, bool allowNull, string currentGroup, bool reset = false)
        {
            return TemplateManager.CreateDefaultTypeTemplate(defaultTemplateTypeId, subTemplateId, allowNull, currentGroup, reset);
        }

        /// <summary>
        /// There is one overload per connection-type enum, so the compiler picks the matching
        /// TemplateManager overload from the argument's static type; each forwards the same four
        /// arguments.
        /// </summary>
        public Connection CreateDefaultTypeTemplate(ConnectionType connectionType, string connectionSubType, bool allowNull, string currentGroup)
        {
            return TemplateManager.CreateDefaultTypeTemplate(connectionType, connectionSubType, allowNull, currentGroup);
        }

        public Connection CreateDefaultTypeTemplate(GroupConnectionType connectionType, string connectionSubType, bool allowNull, string currentGroup)
        {
            return TemplateManager.CreateDefaultTypeTemplate(connectionType, connectionSubType, allowNull, currentGroup);
        }

        public Connection CreateDefaultTypeTemplate(DataEntryConnectionType connectionType, string connectionSubType, bool allowNull, string currentGroup)
        {
            return TemplateManager.CreateDefaultTypeTemplate(connectionType, connectionSubType, allowNull, currentGroup);
        }

        public Connection CreateDefaultTypeTemplate(CredentialResolverConnectionType connectionType, string connectionSubType, bool allowNull, string currentGroup)
        {
            return TemplateManager.CreateDefaultTypeTemplate(connectionType, connectionSubType, allowNull, currentGroup);
        }

        public Connection CreateDefaultTypeTemplate(DocumentConnectionType connectionType, string connectionSubType, bool allowNull, string currentGroup)
        {
            return TemplateManager.CreateDefaultTypeTemplate(connectionType, connectionSubType, allowNull, currentGroup);
        }

        /// <summary>
        /// The id is forwarded with the second argument fixed to true; callers of this interface
        /// cannot choose another value.
        /// </summary>
        public Connection CreateFromTemplate(string id)
        {
            return TemplateManager.CreateFromTemplate(id, true);
        }

        /// <summary>
        /// allowNull defaults to false here, and the same default applies to
        /// CreateMyPersonalPrivateKey below.
        /// </summary>
        public Connection CreateMyPersonalCredentials(bool allowNull = false)
        {
            return TemplateManager.CreateMyPersonalCredentials(allowNull);
        }

        public Connection CreateMyPersonalPrivateKey(bool allowNull = false)
        {
            return TemplateManager.CreateMyPersonalPrivateKey(allowNull);
        }

        /// <summary>
        /// When omitted, subTemplateId reaches TemplateManager as null; HasDefaultTypeTemplate
        /// below behaves the same way.
        /// </summary>
        public bool EditDefaultTypeTemplate(string defaultTemplateTypeId, string subTemplateId = null)
        {
            return TemplateManager.EditDefaultTypeTemplate(defaultTemplateTypeId, subTemplateId);
        }

        public Connection FindTemplate(string id)
        {
            return TemplateManager.FindTemplate(id);
        }

        public Connection FindTemplateByName(string name)
        {
            return TemplateManager.FindTemplateByName(name);
        }

        public string GetTemplateName(Connection connection)
        {
            return TemplateManager.GetTemplateName(connection);
        }

        public bool HasDefaultTypeTemplate(string defaultTemplateTypeId, string subTemplateId = null)
        {
            return TemplateManager.HasDefaultTypeTemplate(defaultTemplateTypeId, subTemplateId);
        }

        public void RemoveLocalTemplate(Connection connection)
        {
            TemplateManager.RemoveLocalTemplate(connection);
        }

        public void RemoveSharedTemplate(Connection connection)
        {
            TemplateManager.RemoveSharedTemplate(connection);
        }

        public void ResetDefaultTypeTemplate(string defaultTemplateTypeId)
        {
            TemplateManager.ResetDefaultTypeTemplate(defaultTemplateTypeId);
        }

        public CredentialMyPersonalCredentialResolver ResolveMyDefaultCredentials()
        {
            return TemplateManager.ResolveMyDefaultCredentials();
        }

        /// <summary>
        /// With no arguments, keepId is false and templates is null; both are handed on as they
        /// are, so how a null array is handled is decided inside TemplateManager.
        /// </summary>
        public Connection SelectTemplate(bool keepId = false, Connection[] templates = null)
        {
            return TemplateManager.SelectTemplate(keepId, templates);
        }

        /// <summary>
        /// resetID has no default, so every caller must state it explicitly.
        /// </summary>
        public void SetTemplateSourceID(Connection connection, bool resetID)
        {
            TemplateManager.SetTemplateSourceID(connection, resetID);
        }
    }
}

using Daldevel.RemoteDesktopManager;
using Daldevel.RemoteDesktopManager.Business;

namespace RemoteDesktopManager
{
    /// <summary>
    /// What this application lets the user do with one kind of entry, read from the support tables of
    /// <see cref="SupportHelper"/>: a kind that is not in its table is not supported.
    /// </summary>
    public static partial class SupportHelper
    {
        public static bool IsSupported(IConnectionTypeDescriptor descriptor)
        {
            return GetActions(descriptor) != 0;
        }

        public static bool SupportEdit(IConnectionTypeDescriptor descriptor)
        {
            return (GetActions(descriptor) & 1) != 0;
        }

        public static bool SupportOpen(IConnectionTypeDescriptor descriptor)
        {
            var actions = GetActions(descriptor);
            if (descriptor != null && descriptor.TypeValue is DataEntryConnectionType)
            {
                return (actions & (int)DataEntryAction.Open) != 0;
            }

            return !(descriptor != null && descriptor.TypeValue is CredentialResolverConnectionType) && (actions & 2) != 0;
        }

        /// <summary>The password of a data entry can be revealed; that of a credential entry can be used.</summary>
        public static bool SupportViewPassword(IConnectionTypeDescriptor descriptor)
        {
            var actions = GetActions(descriptor);
            if (descriptor != null && descriptor.TypeValue is DataEntryConnectionType)
            {
                return (actions & (int)DataEntryAction.Reveal) != 0;
            }

            return descriptor != null && descriptor.TypeValue is CredentialResolverConnectionType && (actions & (int)CredentialAction.Use) != 0;
        }

        /// <summary>The actions of the kind of entry as flags (1 = edit, then open, reveal or use as its table says); 0 when unsupported.</summary>
        private static int GetActions(IConnectionTypeDescriptor descriptor)
        {
            if (descriptor == null)
            {
                return 0;
            }

            switch (descriptor.TypeValue)
            {
                case ConnectionType connectionType:
                    if (connectionType == ConnectionType.AddOn)
                    {
                        var addOnType = GetAddOnConnectionType(descriptor);
                        return addOnType != null && _addOnConnectionTypeSupport.TryGetValue(addOnType.Value, out var addOnAction) ? (int)addOnAction : 0;
                    }

                    if (_sessionConnectionTypeSupport.TryGetValue(connectionType, out var sessionAction))
                    {
                        return (int)sessionAction;
                    }

                    return _groupConnectionTypeSupport.TryGetValue(connectionType, out var groupAction) ? (int)groupAction : 0;
                case ContactConnectionType contactType:
                    return _contactConnectionTypeSupport.TryGetValue(contactType, out var contactAction) ? (int)contactAction : 0;
                case CredentialResolverConnectionType credentialType:
                    return _credentialConnectionTypeSupport.TryGetValue(credentialType, out var credentialAction) ? (int)credentialAction : 0;
                case DataEntryConnectionType dataEntryType:
                    return _dataEntryConnectionTypeSupport.TryGetValue(dataEntryType, out var dataEntryAction) ? (int)dataEntryAction : 0;
                case DocumentConnectionType documentType:
                    return _documentConnectionTypeSupport.TryGetValue(documentType, out var documentAction) ? (int)documentAction : 0;
                case GroupConnectionType groupType:
                    return _groupConnectionSupport.TryGetValue(groupType, out var folderAction) ? (int)folderAction : 0;
                default:
                    return 0;
            }
        }
    }
}

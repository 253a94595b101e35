/*
 * Provides shared plumbing for services that read and write a connection's host details and match
 * connections against type descriptors. Most host getters and setters are virtual defaults that
 * return null, 0, false or an empty string, or do nothing, while GetHost, GetHostDomain,
 * GetHostPassword, GetHostUserName and GetHostWithPort must be supplied by subclasses. Descriptor
 * lookup and type checks go through ProviderResolver. It maps a ConnectionType kind to a private
 * Provider that knows where the kind-specific type and subtype live on a Connection, which
 * descriptor class applies and which enum keys the service. GetDescriptors uses the provider's two
 * types to resolve the matching closed generic service from ServiceContainer.
 */
using System;
using Daldevel.RemoteDesktopManager.Business;
using System.Linq;
using System.Security;
using ConnectionTypeKind = Daldevel.RemoteDesktopManager.ConnectionType;

namespace Daldevel.RemoteDesktopManager.Services
{
    /// <summary>
    /// Base service for connection types
    /// </summary>
    /// <typeparam name="T">connection type enum</typeparam>
    /// <typeparam name="D">connection type descriptor</typeparam>
    public abstract class BaseConnectionTypeService<T, D> : IBaseConnectionTypeService<T, D> where D : IConnectionTypeDescriptor
    {
        /// <summary>
        /// nameof on a generic type gives the name without type arguments, so every subclass that
        /// does not override this reports the same base name.
        /// </summary>
        public virtual string ServiceName => nameof(BaseConnectionTypeService<T, D>);
        /// <summary>
        /// The default builds a new empty array on each call, so subclasses with no descriptors
        /// need not override it.
        /// </summary>
        public virtual IConnectionTypeDescriptor[] Descriptors => new IConnectionTypeDescriptor[0];

        /// <summary>
        /// Cast&lt;D&gt; checks each element and throws InvalidCastException if any descriptor is
        /// not a D. With the default empty array the result is also empty.
        /// </summary>
        D[] IBaseConnectionTypeService<T, D>.Descriptors => this.Descriptors.Cast<D>().ToArray();
        /// <summary>
        /// Returns default(D), which is null when D is a reference type, until a subclass supplies
        /// real lookup.
        /// </summary>
        public virtual D Find(T connectionType, string connectionSubType)
        {
            return default;
        }

        /// <summary>
        /// The descriptors come from the service registered for the given kind, which need not be
        /// this instance. For example, Group resolves
        /// IBaseConnectionTypeService&lt;GroupConnectionType, GroupConnectionTypeDescriptor&gt; and
        /// returns that service's Descriptors.
        /// </summary>
        public IConnectionTypeDescriptor[] GetDescriptors(ConnectionType connectionType)
        {
            var service = this.ResolveService(connectionType);
            
            return service.Descriptors;
        }

        public abstract string GetHost(Connection connection);

        public abstract string GetHostDomain(Connection connection, bool resolving = true);

        public virtual string GetHostExtended(Connection connection)
        {
            return null;
        }

        public virtual string GetHostFull(Connection connection)
        {
            return null;
        }

        public virtual bool GetHostHasPromptForCredentials(Connection connection)
        {
            return false;
        }

        public abstract string GetHostPassword(Connection connection, bool resolving = true);

        public virtual int GetHostPort(Connection connection)
        {
            return 0;
        }

        public abstract string GetHostUserName(Connection connection, bool resolving = true);

        public abstract string GetHostWithPort(Connection connection);

        /// <summary>
        /// An empty string is returned here, whereas the host getters above default to null.
        /// </summary>
        public virtual string GetTypeName(Connection connection)
        {
            return string.Empty;
        }

        /// <summary>
        /// The provider is chosen from the connectionType argument rather than from
        /// connection.ConnectionType. This lets a connection be tested against another kind's
        /// descriptors, with the caller choosing which part of the connection is read.
        /// </summary>
        public bool IsOfType(ConnectionType connectionType, Connection connection, IConnectionTypeDescriptor type)
        {
            var provider = new ProviderResolver(connectionType, connection);
            // The && short-circuits, so a null descriptor yields false without the provider
            // reading the connection.
            return type != null && provider.PerformCheck(type);
        }

        /// <summary>
        /// The kind is taken from the connection itself, so connection must be non-null; the
        /// resolver constructor dereferences it before the null check on type runs.
        /// </summary>
        public bool IsOfType(Connection connection, IConnectionTypeDescriptor type)
        {
            var provider = new ProviderResolver(connection);
            return type != null && provider.PerformCheck(type);
        }

        public virtual void SetHost(Connection connection, string host)
        {
        }

        public virtual void SetHostDomain(Connection connection, string domain)
        {
        }

        public virtual void SetHostFull(Connection connection, string host)
        {
        }

        /// <summary>
        /// Returns false unless a subclass overrides it; the SecureString overload below has the
        /// same default.
        /// </summary>
        public virtual bool SetHostPassword(Connection connection, string password)
        {
            return false;
        }

        public virtual bool SetHostPassword(Connection connection, SecureString password)
        {
            return false;
        }

        public virtual void SetHostPort(Connection connection, int port)
        {
        }

        public virtual void SetHostUserName(Connection connection, string userName)
        {
        }

        public virtual void SetHostWithPort(Connection connection, string host)
        {
        }


        /// <summary>
        /// This resolver is built without a connection. That works because ServiceType and Type are
        /// constants on every provider and never touch Connection.
        /// </summary>
        private IBaseConnectionTypeService ResolveService(ConnectionType connectionType)
        {
            var provider = new ProviderResolver(connectionType);

            // The provider's enum type fills the first generic argument and its descriptor type
            // the second, matching the T, D order of IBaseConnectionTypeService<T, D>. The
            // resolved instance is then used through the non-generic interface.
            return (IBaseConnectionTypeService) ServiceContainer.Resolve(typeof(IBaseConnectionTypeService<,>).MakeGenericType(provider.ServiceType, provider.Type));
        }

        /// <summary>
        /// SubConnectionType, ConnectionType and PerformCheck read through Connection, so it must
        /// be assigned before any of them is used. Type and ServiceType are fixed per subclass.
        /// </summary>
        private abstract class Provider : IProvider
        {
            public Connection Connection { get; set; }

            public abstract string SubConnectionType { get; }
            public abstract Type Type { get; }
            public abstract object ConnectionType { get; }
            public abstract Type ServiceType { get; }

            public abstract bool PerformCheck(IConnectionTypeDescriptor descriptor);
        }

        /// <summary>
        /// Picks one Provider per kind at construction and forwards every IProvider member to it
        /// unchanged.
        /// </summary>
        private class ProviderResolver : IProvider
        {
            private readonly Provider _provider;

            /// <summary>
            /// Chains to the kind-only constructor using the connection's own ConnectionType, then
            /// attaches the connection to the chosen provider.
            /// </summary>
            public ProviderResolver(Connection connection) : this(connection.ConnectionType)
            {
                this._provider.Connection = connection;
            }

            public ProviderResolver(ConnectionType connectionType)
            {
                // Only the seven listed kinds get a dedicated provider. Every other value,
                // including ordinary sessions, falls through to SessionProvider.
                switch (connectionType)
                {
                    case ConnectionTypeKind.CredentialResolver:
                        this._provider = new CredentialResolverProvider();
                        break;
                    case ConnectionTypeKind.Document:
                        this._provider = new DocumentProvider();
                        break;
                    case ConnectionTypeKind.Group:
                        this._provider = new GroupProvider();
                        break;
                    case ConnectionTypeKind.Tool:
                        this._provider = new SessionToolProvider();
                        break;
                    case ConnectionTypeKind.Contact:
                        this._provider = new ContactProvider();
                        break;
                    case ConnectionTypeKind.VPN:
                        this._provider = new VPNProvider();
                        break;
                    case ConnectionTypeKind.DataEntry:
                        this._provider = new DataEntryProvider();
                        break;
                    default:
                        this._provider = new SessionProvider();
                        break;
                }
            }

            /// <summary>
            /// Used when the caller names the kind explicitly. The provider follows connectionType
            /// even if it differs from con.ConnectionType.
            /// </summary>
            public ProviderResolver(ConnectionType connectionType, Connection con) : this(connectionType)
            {
                this._provider.Connection = con;
            }

            public string SubConnectionType => this._provider.SubConnectionType;
            public Type Type => this._provider.Type;
            public object ConnectionType => this._provider.ConnectionType;
            public Type ServiceType => this._provider.ServiceType;
            public bool PerformCheck(IConnectionTypeDescriptor descriptor)
            {
                return this._provider.PerformCheck(descriptor);
            }
        }

        private interface IProvider
        {
            string SubConnectionType { get; }
            Type Type { get; }
            object ConnectionType { get; }
            Type ServiceType { get; }

            bool PerformCheck(IConnectionTypeDescriptor descriptor);
        }

        /// <summary>
        /// Reads the type and subtype straight from the connection's top-level fields, with the
        /// ConnectionType enum itself as the service key.
        /// </summary>
        private class SessionProvider : Provider
        {
            public override string SubConnectionType => this.Connection.ConnectionSubType;
            public override Type Type => typeof(ConnectionTypeDescriptor);
            public override object ConnectionType => this.Connection.ConnectionType;
            public override Type ServiceType => typeof(ConnectionTypeKind);

            public override bool PerformCheck(IConnectionTypeDescriptor descriptor)
            {
                return descriptor != null && descriptor.IsOfType(this.ConnectionType, this.SubConnectionType);
            }
        }

        /// <summary>
        /// Reads the credential type and subtype from Connection.Credentials instead of the
        /// top-level connection fields.
        /// </summary>
        private class CredentialResolverProvider : Provider
        {
            public override string SubConnectionType => this.Connection.Credentials.ConnectionSubType;
            public override Type Type => typeof(CredentialResolverConnectionTypeDescriptor);
            public override object ConnectionType => this.Connection.Credentials.CredentialType;
            public override Type ServiceType => typeof(CredentialResolverConnectionType);
            public override bool PerformCheck(IConnectionTypeDescriptor descriptor)
            {
                return descriptor != null && descriptor.IsOfType(this.ConnectionType, this.SubConnectionType);
            }
        }

        /// <summary>
        /// Contact type and subtype come from Connection.MetaInformation.
        /// </summary>
        private class ContactProvider : Provider
        {
            public override string SubConnectionType => this.Connection.MetaInformation.ConnectionSubType;
            public override Type Type => typeof(ContactTypeDescriptor);
            public override object ConnectionType => this.Connection.MetaInformation.ContactType;
            public override Type ServiceType => typeof(ContactConnectionType);

            public override bool PerformCheck(IConnectionTypeDescriptor descriptor)
            {
                return descriptor != null && descriptor.IsOfType(this.ConnectionType, this.SubConnectionType);
            }
        }

        /// <summary>
        /// The type and subtype properties use the CommonConnectionType and CommonConnectionSubType
        /// helpers, but PerformCheck does not read them.
        /// </summary>
        private class DataEntryProvider : Provider
        {
            public override string SubConnectionType => this.Connection.DataEntry.CommonConnectionSubType();
            public override Type Type => typeof(DataEntryConnectionTypeDescriptor);
            public override object ConnectionType => this.Connection.DataEntry.CommonConnectionType();
            public override Type ServiceType => typeof(DataEntryConnectionType);

            public override bool PerformCheck(IConnectionTypeDescriptor descriptor)
            {
                // A data entry can carry several type infos, and the descriptor matches if any one
                // of them does. The loop returns true on the first hit, and an empty array gives
                // false.
                var connectionTypes = this.Connection.DataEntry.ConnectionTypeInfos;
                for (int i = 0; i < connectionTypes.Length; i++)
                {
                    var cn = connectionTypes[i];
                    if (descriptor.IsOfType(cn.DataEntryConnectionType, cn.SubConnectionType))
                        return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Document type and subtype come from Connection.Document.
        /// </summary>
        private class DocumentProvider : Provider
        {
            public override string SubConnectionType => this.Connection.Document.ConnectionSubType;
            public override Type Type => typeof(DocumentTypeDescriptor);
            public override object ConnectionType => this.Connection.Document.DocumentType;
            public override Type ServiceType => typeof(DocumentConnectionType);

            public override bool PerformCheck(IConnectionTypeDescriptor descriptor)
            {
                return descriptor != null && descriptor.IsOfType(this.ConnectionType, this.SubConnectionType);
            }
        }

        /// <summary>
        /// Group type and subtype come from Connection.GroupDetails.
        /// </summary>
        private class GroupProvider : Provider
        {
            public override string SubConnectionType => this.Connection.GroupDetails.ConnectionSubType;
            public override Type Type => typeof(GroupConnectionTypeDescriptor);
            public override object ConnectionType => this.Connection.GroupDetails.GroupType;
            public override Type ServiceType => typeof(GroupConnectionType);

            public override bool PerformCheck(IConnectionTypeDescriptor descriptor)
            {
                return descriptor != null && descriptor.IsOfType(this.ConnectionType, this.SubConnectionType);
            }
        }

        /// <summary>
        /// Tool type and subtype come from Connection.Tools.
        /// </summary>
        private class SessionToolProvider : Provider
        {
            public override string SubConnectionType => this.Connection.Tools.ConnectionSubType;
            public override Type Type => typeof(SessionToolConnectionTypeDescriptor);
            public override object ConnectionType => this.Connection.Tools.ConnectionType;
            public override Type ServiceType => typeof(SessionToolConnectionType);

            public override bool PerformCheck(IConnectionTypeDescriptor descriptor)
            {
                return descriptor != null && descriptor.IsOfType(this.ConnectionType, this.SubConnectionType);
            }
        }

        /// <summary>
        /// For VPNs the type is the Application value and the subtype is ApplicationSubType, keyed
        /// by the VPNApplication enum.
        /// </summary>
        private class VPNProvider : Provider
        {
            public override string SubConnectionType => this.Connection.VPN.ApplicationSubType;
            public override Type Type => typeof(Business.VPNTypeDescriptors.VPNTypeDescriptor);
            public override object ConnectionType => this.Connection.VPN.Application;
            public override Type ServiceType => typeof(VPNApplication);

            public override bool PerformCheck(IConnectionTypeDescriptor descriptor)
            {
                return descriptor != null && descriptor.IsOfType(this.ConnectionType, this.SubConnectionType);
            }
        }
    }
}

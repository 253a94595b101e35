/*
 * Keeps a fixed registry of contact type descriptors, built once by the static constructor, and
 * looks descriptors up by contact type and subtype. Lookups scan the list in registration order
 * and return the first descriptor whose type matches and whose subtype matches ignoring case, or
 * null. Support checks build on these lookups, GetTypeID derives an identifier string from type
 * and subtype, and credential editing is handed to UIService.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.Options;
using static Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Services;
using Daldevel.Utils;
using RemoteDesktopManager.AddOn;

namespace Daldevel.RemoteDesktopManager.Managers
{
    public static class ContactTypeManager
    {
        #region Fields

        /// <summary>
        /// Filled once by the static constructor; the order of entries decides which descriptor
        /// Find returns first.
        /// </summary>
        private static readonly List<ContactTypeDescriptor> s_descriptors;

        #endregion Fields

        #region Constructors

        static ContactTypeManager()
        {
            s_descriptors = new List<ContactTypeDescriptor>();
            RegisterDescriptors();
        }

        #endregion Constructors

        #region Properties

		public static ContactTypeDescriptor[] Descriptors
        {
			// ToArray hands out a new array, so callers cannot add to or remove from the registry.
			get { return s_descriptors.ToArray(); }
        }

        #endregion Properties

        #region Methods

        public static void EditContactCredentials(CredentialInfo credentialInfo, bool isViewMode)
        {
            UIService.EditContactCredentials(credentialInfo, isViewMode);
        }

		public static ContactTypeDescriptor Find(ContactConnectionType connectionType, string connectionSubType)
		{
			foreach (var descriptor in s_descriptors)
			{
				// NullToEmpty makes a null subtype equal to an empty one, and ToUpper makes "abc"
				// match "ABC".
				if (descriptor.ConnectionType == connectionType && Daldevel.Utils.StringUtils.NullToEmpty(descriptor.SubType).ToUpper() == Daldevel.Utils.StringUtils.NullToEmpty(connectionSubType).ToUpper())
					return descriptor;
			}

			return null;
		}
		
		public static ContactTypeDescriptor Find(Connection connection)
		{
			// Only password wallet connections are looked up here; null or any other connection
			// type gives null.
			if (connection == null || connection.ConnectionType != ConnectionType.PasswordWallet)
				return null;

			foreach (var descriptor in s_descriptors)
			{
				if (descriptor.ConnectionType == connection.MetaInformation.ContactType && Daldevel.Utils.StringUtils.NullToEmpty(descriptor.SubType).ToUpper() == Daldevel.Utils.StringUtils.NullToEmpty(connection.MetaInformation.ConnectionSubType).ToUpper())
					return descriptor;
			}

			return null;
		}
		
		public static string GetTypeID(ContactConnectionType connectionType, string connectionSubType)
		{
			if (connectionType == ContactConnectionType.Default)
			{
				// For example, the Default type always yields "Default_Default", whatever subtype
				// is passed.
				return "Default_" + connectionType.ToString(); //This Static String make sure user does not use this Unique TypeID
			}

			if (string.IsNullOrEmpty(connectionSubType))
				return connectionType.ToString();

			// Type name and subtype are joined with no separator, so type T with subtype "S" gives
			// "TS".
			return connectionType.ToString() + connectionSubType;
		}
		
		public static bool IsSupported(Business.ConnectionMetaInformation connection)
		{
			var descriptor = Find(connection.ContactType, connection.ConnectionSubType);
			// A type with no registered descriptor counts as supported.
			return descriptor?.IsSupported() ?? true;
		}

		public static bool IsSupported(ContactConnectionType type, string subType)
		{
			var descriptor = Find(type, subType);
			return descriptor?.IsSupported() ?? true;
		}
        #endregion Methods

		#region Private methods

		/// <summary>
		/// If two descriptors share a type and subtype, the one added first wins in Find.
		/// </summary>
		static void RegisterDescriptors()
		{
			s_descriptors.Add(new ContactTypeDefaultDescriptor());
			s_descriptors.Add(new ContactTypeCompanyDescriptor());
			s_descriptors.Add(new ContactTypeCustomerDescriptor());
			s_descriptors.Add(new ContactTypeSupportDescriptor());
			s_descriptors.Add(new ContactTypeEmployeeDescriptor());
			s_descriptors.Add(new ContactTypeSupplierDescriptor());
			s_descriptors.Add(new ContactTypeFamillyDescriptor());
			s_descriptors.Add(new ContactTypePersonDescriptor());
			s_descriptors.Add(new ContactTypeContactDescriptor());
			s_descriptors.Add(new ContactTypePartnerDescriptor());
		}
		#endregion
	}
}

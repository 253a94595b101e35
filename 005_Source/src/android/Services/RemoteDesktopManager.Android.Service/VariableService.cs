/*
 * Exposes the variable lists, host-variable names and text-expansion operations of the static
 * VariableManager as an instance that implements IVariableService and IService. Every member
 * forwards straight to VariableManager and keeps no state of its own, so results depend only on
 * VariableManager. ApplyVariables, FormatAddhoc and the two-argument ReplaceVariables add a fixed
 * false as their last argument.
 */
using System.Collections.Generic;

using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Services
{
	public class VariableService : IVariableService, IService
	{
		public EnvironmentVariableDefinition[] EnvironmentVariables
		{
			get
			{
				return VariableManager.EnvironmentVariables;
			}
		}

		public string HostParentVariable
		{
			get
			{
                return VariableManager.HostParentVariable;
            }
		}

        public string HostVariable
        {
            get {
                return VariableManager.HostVariable;
            }
        }

        public string HostWithoutDomainVariable
        {
            get {
                return VariableManager.HostWithoutDomainVariable;
            }
        }

        /// <summary>
        /// This is the one member that does not read from VariableManager; it returns a fixed
        /// literal on every call.
        /// </summary>
        public string ServiceName 
        {
            get {
                return "RemoteDeskTopManager";
            }
        }

        public VariableDefinition[] Variables
        {
            get {
                return VariableManager.Variables;
            }
        }

        /// <summary>
        /// The caller's three arguments go through unchanged, and false is appended as
        /// VariableManager's fourth argument. This interface gives callers no way to set that
        /// argument.
        /// </summary>
        public Connection ApplyVariables(bool isUri, bool isAddhoc, Connection connection)
        {
            return VariableManager.ApplyVariables(isUri, isAddhoc, connection, false);
        }

        public string GetHostWithoutDomain(string host)
        {
            return VariableManager.GetHostWithoutDomain(host);
        }

        public string ExpandEnvironmentVariables(string value)
        {
            return VariableManager.ExpandEnvironmentVariables(value);
        }

		public string ExpandVariables(string value)
		{
			return VariableManager.ExpandVariables(value);
		}

		/// <summary>
		/// Like ApplyVariables, this adds a fixed false after the caller's arguments.
		/// </summary>
		public string FormatAddhoc(string str, bool isUri, Connection connection)
		{
			return VariableManager.FormatAddhoc(str, isUri, connection, false);
		}

		public string FormatGlobal(string value)
		{
			return VariableManager.FormatGlobal(value);
		}

		public string FormatUri(string str, Connection connection)
		{
			return VariableManager.FormatUri(str, connection);
		}

		public Dictionary<string, string> GetDefaultVariables()
		{
			return VariableManager.GetDefaultVariables();
		}

		public Dictionary<string, string> GetParentVariables()
		{
			return VariableManager.GetParentVariables();
		}

		public bool HasImportVariables(string value)
		{
			return VariableManager.HasImportVariables(value);
		}

        public string ReplaceImportVariables(string value, string computer)
        {
            return VariableManager.ReplaceImportVariables(value, computer);
        }

        public string ReplaceParentVariables(string value, Connection connection, bool isAddhoc)
		{
			return VariableManager.ReplaceParentVariables(value, connection, isAddhoc);
		}

		/// <summary>
		/// This shorter overload passes only the value, the connection and a fixed false. The
		/// overload below passes the caller's isUri and isAddhoc flags instead.
		/// </summary>
		public string ReplaceVariables(string value, Connection connection)
		{
			return VariableManager.ReplaceVariables(value, connection, false);
		}

        /// <summary>
        /// All four arguments are passed on as given, with the same order as this signature.
        /// </summary>
        public string ReplaceVariables(string value, bool isUri, bool isAddhoc, Connection connection)
        {
            return VariableManager.ReplaceVariables(value, isUri, isAddhoc, connection);
        }
    }
}

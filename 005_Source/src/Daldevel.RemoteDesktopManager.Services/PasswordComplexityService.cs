/*
 * Provides password complexity checks and their resolution along a connection's inheritance,
 * forwarding every call with unchanged arguments to PasswordComplexityManager. The members group
 * into checking a password against a complexity or template, looking up complexities by ID,
 * testing what kind of ID a string is, building readable rule and value details, and resolving
 * inherited usage, pwned usage and validation.
 */
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Services
{
    public class PasswordComplexityService : IPasswordComplexityService
    {
        /// <summary>
        /// nameof yields "IPasswordComplexityService", the interface name, whereas the other
        /// services return short fixed names.
        /// </summary>
        public string ServiceName => nameof(IPasswordComplexityService);

        /// <summary>
        /// The template variant below takes a PasswordConfiguration instead of a
        /// PasswordComplexity.
        /// </summary>
        public bool CheckPasswordComplexity(string password, PasswordComplexity passwordComplexity)
        {
            return PasswordComplexityManager.CheckPasswordComplexity(password, passwordComplexity);
        }

        public bool CheckPasswordComplexityFromTemplate(string password, PasswordConfiguration passwordTemplate)
        {
            return PasswordComplexityManager.CheckPasswordComplexityFromTemplate(password, passwordTemplate);
        }

        /// <summary>
        /// Both lookups return the manager's PasswordComplexity; GetPasswordComplexity selects it
        /// by string ID.
        /// </summary>
        public PasswordComplexity GetDefaultPasswordComplexity()
        {
            return PasswordComplexityManager.GetDefaultPasswordComplexity();
        }

        public PasswordComplexity GetPasswordComplexity(string id)
        {
            return PasswordComplexityManager.GetPasswordComplexity(id);
        }

        /// <summary>
        /// The rule and value details for a connection come back as strings; the String variant
        /// formats a complexity given directly.
        /// </summary>
        public string GetPasswordComplexityRuleDetails(Connection connection)
        {
            return PasswordComplexityManager.GetPasswordComplexityRuleDetails(connection);
        }

        public string GetPasswordComplexityRuleDetailsString(PasswordComplexity passwordComplexity)
        {
            return PasswordComplexityManager.GetPasswordComplexityRuleDetailsString(passwordComplexity);
        }

        public string GetPasswordComplexityValueDetails(Connection connection)
        {
            return PasswordComplexityManager.GetPasswordComplexityValueDetails(connection);
        }

        /// <summary>
        /// The five Is methods each classify a passwordComplexityID string and return the manager's
        /// bool unchanged.
        /// </summary>
        public bool IsPasswordComplexityCustom(string passwordComplexityID)
        {
            return PasswordComplexityManager.IsPasswordComplexityCustom(passwordComplexityID);
        }

        public bool IsPasswordComplexityDefault(string passwordComplexityID)
        {
            return PasswordComplexityManager.IsPasswordComplexityDefault(passwordComplexityID);
        }

        public bool IsPasswordComplexityFromDataSource(string passwordComplexityID)
        {
            return PasswordComplexityManager.IsPasswordComplexityFromDataSource(passwordComplexityID);
        }

        public bool IsPasswordComplexityInherited(string passwordComplexityID)
        {
            return PasswordComplexityManager.IsPasswordComplexityInherited(passwordComplexityID);
        }

        public bool IsPasswordComplexityList(string passwordComplexityID)
        {
            return PasswordComplexityManager.IsPasswordComplexityList(passwordComplexityID);
        }


        /// <summary>
        /// Turns a PasswordConfiguration into a PasswordComplexity, the same input type
        /// CheckPasswordComplexityFromTemplate accepts.
        /// </summary>
        public PasswordComplexity PasswordTemplateToDefaultComplexity(PasswordConfiguration template)
        {
            return PasswordComplexityManager.PasswordTemplateToDefaultComplexity(template);
        }

        /// <summary>
        /// The Resolve methods take the connection whose inherited settings are resolved; this one
        /// needs no inherited mode.
        /// </summary>
        public PasswordPwnedUsage ResolveInheritedPwnedUsage(Connection connection)
        {
            return PasswordComplexityManager.ResolveInheritedPwnedUsage(connection);
        }

        public PasswordComplexityUsage ResolveInheritedUsage(Connection connection, CredentialInheritedMode inheritedMode)
        {
            return PasswordComplexityManager.ResolveInheritedUsage(connection, inheritedMode);
        }

        /// <summary>
        /// The ResolveInheritedValidation overload is chosen by the second argument: a
        /// PasswordComplexityUsage or a SecurityConnection.
        /// </summary>
        public PasswordComplexityValidation ResolveInheritedValidation(Connection connection, PasswordComplexityUsage usage)
        {
            return PasswordComplexityManager.ResolveInheritedValidation(connection, usage);
        }

        public PasswordComplexityValidation ResolveInheritedValidation(Connection connection, SecurityConnection security)
        {
            return PasswordComplexityManager.ResolveInheritedValidation(connection, security);
        }

        /// <summary>
        /// resolveCustom defaults to false and is passed on explicitly, along with the inherited
        /// mode.
        /// </summary>
        public PasswordComplexity ResolvePasswordComplexity(Connection connection, PasswordComplexity passwordComplexity, CredentialInheritedMode inheritedMode, bool resolveCustom = false)
        {
            return PasswordComplexityManager.ResolvePasswordComplexity(connection, passwordComplexity, inheritedMode, resolveCustom);
        }


        /// <summary>
        /// Converts a usage value to a validation without any connection, unlike
        /// ResolveInheritedValidation.
        /// </summary>
        public PasswordComplexityValidation ToComplexityValidation(PasswordComplexityUsage usage)
        {
            return PasswordComplexityManager.ToComplexityValidation(usage);
        }
    }
}

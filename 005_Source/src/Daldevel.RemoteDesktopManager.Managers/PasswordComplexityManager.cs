using System;
using System.Collections.Generic;
using System.Linq;
using Daldevel.RemoteDesktopManager.Business;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// Password complexities: checking a password against their rules, and resolving which complexity and which
    /// validation an entry gets from itself or from its parent folders.
    /// </summary>
    public static class PasswordComplexityManager
    {
        public const string CustomID = "Custom";

        public const string DefaultID = "Default";

        public const string InheritedID = "Inherited";

        /// <summary>
        /// The complexities the current data source defines, chosen by their ID.
        /// </summary>
        public static List<PasswordComplexity> DataSourcePasswordComplexities { get; } = new List<PasswordComplexity>();

        public static bool CheckPasswordComplexity(string password, PasswordComplexity passwordComplexity)
        {
            if (passwordComplexity == null)
            {
                return true;
            }

            password = password ?? string.Empty;

            return password.Length >= passwordComplexity.MinLength
                && password.Count(char.IsLower) >= passwordComplexity.MinLowerCase
                && password.Count(char.IsUpper) >= passwordComplexity.MinUpperCase
                && password.Count(char.IsDigit) >= passwordComplexity.MinDigits
                && password.Count(IsSpecialChar) >= passwordComplexity.MinSpecialChars;
        }

        public static bool CheckPasswordComplexityFromTemplate(string password, PasswordConfiguration passwordTemplate)
        {
            return CheckPasswordComplexity(password, PasswordTemplateToDefaultComplexity(passwordTemplate));
        }

        /// <summary>
        /// The default complexity: the rules of the password generator's settings.
        /// </summary>
        public static PasswordComplexity GetDefaultPasswordComplexity()
        {
            return PasswordTemplateToDefaultComplexity(OptionManager.Options.PasswordGenerator);
        }

        public static PasswordComplexity GetPasswordComplexity(string id)
        {
            if (IsPasswordComplexityDefault(id))
            {
                return GetDefaultPasswordComplexity();
            }

            return DataSourcePasswordComplexities.FirstOrDefault(c => c.ID == id);
        }

        public static string GetPasswordComplexityRuleDetails(Connection connection)
        {
            return GetPasswordComplexityRuleDetailsString(ResolvePasswordComplexity(connection, null, CredentialInheritedMode.Default, true));
        }

        public static string GetPasswordComplexityRuleDetailsString(PasswordComplexity passwordComplexity)
        {
            if (passwordComplexity == null)
            {
                return string.Empty;
            }

            var rules = new List<string>();
            AddRule(rules, "Minimum length", passwordComplexity.MinLength);
            AddRule(rules, "Minimum lowercase characters", passwordComplexity.MinLowerCase);
            AddRule(rules, "Minimum uppercase characters", passwordComplexity.MinUpperCase);
            AddRule(rules, "Minimum digits", passwordComplexity.MinDigits);
            AddRule(rules, "Minimum special characters", passwordComplexity.MinSpecialChars);

            return string.Join(Environment.NewLine, rules);
        }

        /// <summary>
        /// The complexity the entry ends up with and how it is validated, e.g. "Default (Required)".
        /// </summary>
        public static string GetPasswordComplexityValueDetails(Connection connection)
        {
            var passwordComplexity = ResolvePasswordComplexity(connection, null, CredentialInheritedMode.Default, true);
            var validation = ResolveInheritedValidation(connection, connection.Security);

            return passwordComplexity == null ? validation.ToString() : string.Format("{0} ({1})", passwordComplexity.Name, validation);
        }

        public static bool IsPasswordComplexityCustom(string passwordComplexityID)
        {
            return passwordComplexityID == CustomID;
        }

        public static bool IsPasswordComplexityDefault(string passwordComplexityID)
        {
            return passwordComplexityID == DefaultID;
        }

        public static bool IsPasswordComplexityFromDataSource(string passwordComplexityID)
        {
            return DataSourcePasswordComplexities.Any(c => c.ID == passwordComplexityID);
        }

        public static bool IsPasswordComplexityInherited(string passwordComplexityID)
        {
            return string.IsNullOrEmpty(passwordComplexityID) || passwordComplexityID == InheritedID;
        }

        /// <summary>
        /// Whether the ID names one complexity of the list (not inherited, default or custom).
        /// </summary>
        public static bool IsPasswordComplexityList(string passwordComplexityID)
        {
            return !IsPasswordComplexityInherited(passwordComplexityID)
                && !IsPasswordComplexityDefault(passwordComplexityID)
                && !IsPasswordComplexityCustom(passwordComplexityID);
        }

        public static PasswordComplexity PasswordTemplateToDefaultComplexity(PasswordConfiguration template)
        {
            if (template == null)
            {
                return null;
            }

            return new PasswordComplexity
            {
                ID = DefaultID,
                Name = DefaultID,
                MinLength = template.Length,
                MinLowerCase = template.MinLowerCase,
                MinUpperCase = template.MinUpperCase,
                MinDigits = template.MinDigits,
                MinSpecialChars = template.MinSpecialChars
            };
        }

        public static PasswordPwnedUsage ResolveInheritedPwnedUsage(Connection connection)
        {
            for (var current = connection; current != null; current = ConnectionManager.FindParent(current))
            {
                if (current.Security != null && current.Security.PasswordPwnedUsage != PasswordPwnedUsage.Inherited)
                {
                    return current.Security.PasswordPwnedUsage;
                }
            }

            return PasswordPwnedUsage.UseUseDefaultForDataSource;
        }

        public static PasswordComplexityUsage ResolveInheritedUsage(Connection connection, CredentialInheritedMode inheritedMode)
        {
            for (var current = GetStart(connection, inheritedMode); current != null; current = ConnectionManager.FindParent(current))
            {
                if (current.Security != null && current.Security.PasswordComplexityUsage != PasswordComplexityUsage.Inherited)
                {
                    return current.Security.PasswordComplexityUsage;
                }
            }

            return PasswordComplexityUsage.None;
        }

        public static PasswordComplexityValidation ResolveInheritedValidation(Connection connection, PasswordComplexityUsage usage)
        {
            if (usage == PasswordComplexityUsage.Inherited)
            {
                usage = ResolveInheritedUsage(connection, CredentialInheritedMode.Inherited);
            }

            return ToComplexityValidation(usage);
        }

        public static PasswordComplexityValidation ResolveInheritedValidation(Connection connection, SecurityConnection security)
        {
            return ResolveInheritedValidation(connection, security == null ? PasswordComplexityUsage.Inherited : security.PasswordComplexityUsage);
        }

        /// <summary>
        /// The complexity that applies: the one given, else the first one set on the entry (or, when inherited, its
        /// parent) and its folders, else the default. A custom complexity is read from the entry when resolveCustom.
        /// </summary>
        public static PasswordComplexity ResolvePasswordComplexity(Connection connection, PasswordComplexity passwordComplexity, CredentialInheritedMode inheritedMode, bool resolveCustom = false)
        {
            if (passwordComplexity != null && !IsPasswordComplexityInherited(passwordComplexity.ID))
            {
                return IsPasswordComplexityCustom(passwordComplexity.ID) && resolveCustom && connection?.Security?.CustomPasswordComplexity != null
                    ? connection.Security.CustomPasswordComplexity
                    : passwordComplexity;
            }

            for (var current = GetStart(connection, inheritedMode); current != null; current = ConnectionManager.FindParent(current))
            {
                var id = current.Security?.PasswordComplexityID;
                if (IsPasswordComplexityInherited(id))
                {
                    continue;
                }

                if (IsPasswordComplexityCustom(id))
                {
                    return resolveCustom ? current.Security.CustomPasswordComplexity : new PasswordComplexity { ID = CustomID, Name = CustomID };
                }

                return GetPasswordComplexity(id);
            }

            return GetDefaultPasswordComplexity();
        }

        public static PasswordComplexityValidation ToComplexityValidation(PasswordComplexityUsage usage)
        {
            switch (usage)
            {
                case PasswordComplexityUsage.Warning:
                    return PasswordComplexityValidation.Warning;

                case PasswordComplexityUsage.Required:
                    return PasswordComplexityValidation.Required;

                default:
                    return PasswordComplexityValidation.None;
            }
        }

        private static void AddRule(List<string> rules, string text, int value)
        {
            if (value > 0)
            {
                rules.Add(text + ": " + value);
            }
        }

        private static Connection GetStart(Connection connection, CredentialInheritedMode inheritedMode)
        {
            return inheritedMode == CredentialInheritedMode.Inherited ? ConnectionManager.FindParent(connection) : connection;
        }

        private static bool IsSpecialChar(char c)
        {
            return !char.IsLetterOrDigit(c) && !char.IsWhiteSpace(c);
        }
    }
}

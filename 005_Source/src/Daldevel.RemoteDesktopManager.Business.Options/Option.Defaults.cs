using System;
using System.ComponentModel;
using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Business.Options
{
    /// <summary>
    /// The defaults of the options and the keys their secrets are kept with.
    /// </summary>
    public partial class Option : IOption, IAppConfigOptions
    {
        /// <summary>
        /// The key of the secrets stored in the options (passwords, tokens). It does not depend on the device, so that
        /// options restored on another device can still be read.
        /// </summary>
        private const string OptionSecretsKey = "RDMOptionSecrets";

        /// <summary>
        /// Whether the session of an entry that is opened gets the focus.
        /// </summary>
        [DefaultValue(true)]
        public bool AutoFocusOnOpen { get; set; }

        /// <summary>
        /// The options in use.
        /// </summary>
        public static Option Instance => OptionManager.Options;

        private string GetEncryptionKey()
        {
            return OptionSecretsKey;
        }

        /// <summary>
        /// The application password while the user has set none.
        /// </summary>
        private string GetDefaultSafeApplicationPassword()
        {
            return string.Empty;
        }

        /// <summary>
        /// Gives every option that declares a <see cref="DefaultValueAttribute"/> that value.
        /// </summary>
        private void ApplyDefaultValues()
        {
            foreach (PropertyDescriptor property in TypeDescriptor.GetProperties(this))
            {
                if (property.IsReadOnly || !(property.Attributes[typeof(DefaultValueAttribute)] is DefaultValueAttribute attribute))
                {
                    continue;
                }

                object value;
                if (TryConvertDefaultValue(property, attribute.Value, out value))
                {
                    property.SetValue(this, value);
                }
            }
        }

        private static bool TryConvertDefaultValue(PropertyDescriptor property, object value, out object converted)
        {
            Type type = Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType;
            converted = value;

            if (value == null)
            {
                return !type.IsValueType || type != property.PropertyType;
            }

            if (type.IsInstanceOfType(value))
            {
                return true;
            }

            if (type.IsEnum && value is IConvertible)
            {
                converted = value is string name ? Enum.Parse(type, name) : Enum.ToObject(type, value);
                return true;
            }

            if (value is string text && property.Converter != null && property.Converter.CanConvertFrom(typeof(string)))
            {
                converted = property.Converter.ConvertFromInvariantString(text);
                return true;
            }

            if (value is IConvertible && typeof(IConvertible).IsAssignableFrom(type))
            {
                converted = Convert.ChangeType(value, type, System.Globalization.CultureInfo.InvariantCulture);
                return true;
            }

            return false;
        }
    }
}

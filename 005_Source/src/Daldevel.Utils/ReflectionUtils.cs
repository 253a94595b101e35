using System;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;

namespace Daldevel.Utils
{
    /// <summary>
    /// Reflection helpers.
    /// </summary>
    public static class ReflectionUtils
    {
        /// <summary>
        /// The name of the method a delegate calls ("Class.Method").
        /// </summary>
        public static string ExtractDelegateMethodName(Delegate action)
        {
            if (action == null)
            {
                return string.Empty;
            }

            var method = action.Method;
            return method.DeclaringType == null ? method.Name : method.DeclaringType.Name + "." + method.Name;
        }

        /// <summary>
        /// Reads a public property; null when the object has no such property.
        /// </summary>
        public static object GetPropertyValue(object instance, string propertyName)
        {
            var property = GetProperty(instance, propertyName);
            return property?.GetValue(instance, null);
        }

        /// <summary>
        /// Writes a public property from its text value.
        /// </summary>
        public static void SetPropertyValue(object instance, string propertyName, string value)
        {
            var property = GetProperty(instance, propertyName);
            if (property == null || !property.CanWrite)
            {
                return;
            }

            var converter = TypeDescriptor.GetConverter(property.PropertyType);
            property.SetValue(instance, converter.ConvertFromString(null, CultureInfo.InvariantCulture, value), null);
        }

        private static PropertyInfo GetProperty(object instance, string propertyName)
        {
            if (instance == null || string.IsNullOrEmpty(propertyName))
            {
                return null;
            }

            return instance.GetType().GetProperty(propertyName, BindingFlags.Public | BindingFlags.Instance);
        }
    }
}

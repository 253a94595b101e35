using System;
using System.Globalization;
using System.Reflection;
using System.Resources;

namespace Daldevel.RemoteDesktopManager.Properties
{
    /// <summary>
    /// Resource manager of a resource class whose texts are its static string properties (no embedded .resx):
    /// a name is looked up as the property of that name.
    /// </summary>
    public class PropertyResourceManager : ResourceManager
    {
        private readonly Type _resourceType;

        public PropertyResourceManager(Type resourceType)
        {
            _resourceType = resourceType;
        }

        public override string GetString(string name)
        {
            return GetString(name, null);
        }

        public override string GetString(string name, CultureInfo culture)
        {
            return GetObject(name, culture) as string;
        }

        public override object GetObject(string name)
        {
            return GetObject(name, null);
        }

        public override object GetObject(string name, CultureInfo culture)
        {
            if (name == null)
            {
                throw new ArgumentNullException(nameof(name));
            }

            var property = _resourceType.GetProperty(name, BindingFlags.Public | BindingFlags.Static);

            return property == null || property.PropertyType == typeof(ResourceManager) ? null : property.GetValue(null, null);
        }
    }
}

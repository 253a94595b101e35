using System.Reflection;

namespace Daldevel.Utils
{
    /// <summary>
    /// Copies objects onto others of the same type.
    /// </summary>
    public static class MapObjectUtils
    {
        /// <summary>
        /// Gives the target the values of the public properties of the source that can be read and written.
        /// </summary>
        public static void Map<T>(T source, T target)
        {
            if (source == null || target == null)
            {
                return;
            }

            foreach (var property in typeof(T).GetProperties(BindingFlags.Instance | BindingFlags.Public))
            {
                if (property.CanRead && property.CanWrite && property.GetIndexParameters().Length == 0)
                {
                    property.SetValue(target, property.GetValue(source));
                }
            }
        }
    }
}

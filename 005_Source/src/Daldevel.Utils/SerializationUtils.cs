using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.Utils
{
    /// <summary>
    /// XML serialization helpers; the work is done by <see cref="SerializationManager"/>.
    /// </summary>
    public static class SerializationUtils
    {
        public static bool IsXml(string value)
        {
            return SerializationManager.IsXml(value);
        }

        public static T LoadObjectFromString<T>(string value, bool createAnInstanceIfEmpty)
        {
            return SerializationManager.LoadObjectFromString<T>(value, createAnInstanceIfEmpty);
        }

        public static string SaveObjectToString(object value)
        {
            return SerializationManager.SaveObjectToString(value);
        }
    }
}

using System;
using System.IO;
using System.Xml.Serialization;

namespace Daldevel.RemoteDesktopManager.Managers
{
    internal static class SerializationManager
    {
        public static object LoadObjectFromBytes(byte[] data, Type type)
        {
            if (data == null)
                return null;

            using (var stream = new MemoryStream(data))
            {
                return new XmlSerializer(type).Deserialize(stream);
            }
        }

        public static byte[] SaveObjectToBytes(object value)
        {
            using (var stream = new MemoryStream())
            {
                new XmlSerializer(value.GetType()).Serialize(stream, value);
                return stream.ToArray();
            }
        }
    }
}

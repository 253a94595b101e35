using System;
using System.Collections.Concurrent;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// Serializes the business objects to XML (strings, files and bytes) and back.
    /// </summary>
    public static class SerializationManager
    {
        private static readonly Encoding Utf8 = new UTF8Encoding(false);

        private static readonly ConcurrentDictionary<Type, XmlSerializer> Serializers = new ConcurrentDictionary<Type, XmlSerializer>();

        /// <summary>
        /// Whether the options ask to load the connections through the connection loader.
        /// </summary>
        public static bool UseConnectionLoaderManager { get; set; }

        /// <summary>
        /// Returns whether the text is an XML document (it starts with an element or a declaration).
        /// </summary>
        public static bool IsXml(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return false;
            }

            return RemoveBOM(value).TrimStart().StartsWith("<", StringComparison.Ordinal);
        }

        public static object LoadObjectFromBytes(byte[] data, Type type)
        {
            return LoadObjectFromBytes(data, type, false);
        }

        /// <summary>
        /// Deserializes XML bytes.
        /// </summary>
        /// <param name="data">The XML bytes.</param>
        /// <param name="type">The type of the object.</param>
        /// <param name="createAnInstanceIfEmpty">Returns a new instance when there is no data.</param>
        public static object LoadObjectFromBytes(byte[] data, Type type, bool createAnInstanceIfEmpty)
        {
            if (data == null || data.Length == 0)
            {
                return createAnInstanceIfEmpty ? Activator.CreateInstance(type) : null;
            }

            using (var stream = new MemoryStream(data))
            {
                return Deserialize(stream, type, null);
            }
        }

        /// <summary>
        /// Deserializes an XML file.
        /// </summary>
        public static object LoadObjectFromFile(string fileName, Type type)
        {
            using (var stream = File.OpenRead(fileName))
            {
                return Deserialize(stream, type, null);
            }
        }

        /// <summary>
        /// Deserializes an XML text.
        /// </summary>
        /// <param name="value">The XML text.</param>
        /// <param name="createAnInstanceIfEmpty">Returns a new instance when the text is empty, otherwise the default value.</param>
        public static T LoadObjectFromString<T>(string value, bool createAnInstanceIfEmpty = false)
        {
            var result = LoadObjectFromString(value, typeof(T), createAnInstanceIfEmpty, null);
            return result == null ? default(T) : (T)result;
        }

        /// <summary>
        /// Deserializes an XML text.
        /// </summary>
        /// <param name="value">The XML text.</param>
        /// <param name="type">The type of the object.</param>
        /// <param name="createAnInstanceIfEmpty">Returns a new instance when the text is empty, otherwise null.</param>
        /// <param name="extraTypes">Other types the XML may hold.</param>
        public static object LoadObjectFromString(string value, Type type, bool createAnInstanceIfEmpty = false, Type[] extraTypes = null)
        {
            if (string.IsNullOrWhiteSpace(value))
            {
                return createAnInstanceIfEmpty ? Activator.CreateInstance(type) : null;
            }

            using (var reader = new StringReader(RemoveBOM(value)))
            using (var xmlReader = XmlReader.Create(reader, new XmlReaderSettings { IgnoreWhitespace = false }))
            {
                return CreateSerializer(type, extraTypes).Deserialize(xmlReader);
            }
        }

        /// <summary>
        /// Removes the byte order mark in front of a text.
        /// </summary>
        public static string RemoveBOM(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return value;
            }

            if (value[0] == '\uFEFF')
            {
                return value.Substring(1);
            }

            // A UTF-8 BOM read as Latin-1.
            return value.StartsWith("\u00EF\u00BB\u00BF", StringComparison.Ordinal) ? value.Substring(3) : value;
        }

        /// <summary>
        /// Serializes the object to UTF-8 XML bytes.
        /// </summary>
        public static byte[] SaveObjectToBytes(object value)
        {
            using (var stream = new MemoryStream())
            {
                Serialize(stream, value);
                return stream.ToArray();
            }
        }

        /// <summary>
        /// Serializes the object to an XML file.
        /// </summary>
        public static void SaveObjectToFile(string fileName, object value)
        {
            var directory = Path.GetDirectoryName(fileName);
            if (!string.IsNullOrEmpty(directory) && !Directory.Exists(directory))
            {
                Directory.CreateDirectory(directory);
            }

            // Serialize first so that an error does not leave a truncated file.
            File.WriteAllBytes(fileName, SaveObjectToBytes(value));
        }

        /// <summary>
        /// Serializes the object to an XML text.
        /// </summary>
        public static string SaveObjectToString(object value)
        {
            return value == null ? null : Utf8.GetString(SaveObjectToBytes(value));
        }

        private static XmlSerializer CreateSerializer(Type type, Type[] extraTypes)
        {
            // With extra types the serializer is generated from the type: the pre-generated assemblies that the types name
            // (XmlSerializerAssembly) are not shipped. The framework keeps no such serializer, so one serializer per type is kept here.
            if (extraTypes == null || extraTypes.Length == 0)
            {
                return Serializers.GetOrAdd(type, t => new XmlSerializer(t, Type.EmptyTypes));
            }

            return new XmlSerializer(type, extraTypes);
        }

        private static object Deserialize(Stream stream, Type type, Type[] extraTypes)
        {
            return CreateSerializer(type, extraTypes).Deserialize(stream);
        }

        private static void Serialize(Stream stream, object value)
        {
            if (value == null)
            {
                throw new ArgumentNullException(nameof(value));
            }

            using (var writer = XmlWriter.Create(stream, new XmlWriterSettings { Encoding = Utf8, Indent = true }))
            {
                CreateSerializer(value.GetType(), null).Serialize(writer, value);
            }
        }
    }
}

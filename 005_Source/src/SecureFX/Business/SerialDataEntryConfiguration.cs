/*
 * Holds one serial record (serial text, registration name, software and version) and converts it
 * to and from XML. ToXml writes through a single XmlSerializer that is built on first use and then
 * shared by all instances. FromXml hands parsing to SerializationUtils. Every value assigned to
 * Serial, including the empty string the constructor sets, first passes through Sanitize, which
 * rewrites paired line breaks.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Text;
using System.Xml.Serialization;

using Daldevel.Utils;

namespace Daldevel.RemoteDesktopManager.Business
{
    public class SerialDataEntryConfiguration
    {
        #region Members

        private static XmlSerializer _serializer;

        private string _serial;
        private string _registrationName;
        private string _software;
        private string _version;
        #endregion

        #region Constructors
        /// <summary>
        /// The constructor starts every field as an empty string, so a fresh object never holds
        /// null.
        /// </summary>
        public SerialDataEntryConfiguration()
        {
            Serial = string.Empty;
            RegistrationName = string.Empty;
            Software = string.Empty;
            Version = string.Empty;
        }
        #endregion

        #region Properties

        public string RegistrationName
        {
            get { return _registrationName; }
            set { _registrationName = value; }
        }

        /// <summary>
        /// Returns only the first line of Serial, which can hold several lines.
        /// </summary>
        public string FirstSerial
        {
            get
            {
                return StringUtils.FirstLine(this.Serial);
            }
        }

        /// <summary>
        /// XmlSerializer leaves out a member whose value equals its DefaultValue, so an empty
        /// Serial, Software or Version is not written. RegistrationName has no such attribute and
        /// is always written.
        /// </summary>
        [DefaultValue("")]
        public string Serial
        {
            get { return _serial; }
            set { _serial = Sanitize(value); }
        }

        [DefaultValue("")]
        public string Software
        {
            get { return _software; }
            set { _software = value; }
        }

        [DefaultValue("")]
        public string Version
        {
            get { return _version; }
            set { _version = value; }
        }

        /// <summary>
        /// The serializer is created on the first read of this property, and later calls reuse the
        /// cached instance.
        /// </summary>
        private static XmlSerializer serializer
        {
            get 
            {
                if (_serializer == null)
                {
                    _serializer = new XmlSerializer(typeof(SerialDataEntryConfiguration));
                }
                return _serializer; 
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Get the configuration object from xml
        /// </summary>
        /// <param name="parameters">The configuration in xml format</param>
        /// <returns>A DataEntry configuration</returns>
        public static SerialDataEntryConfiguration FromXml(string parameters)
        {
            return SerializationUtils.LoadObjectFromString<SerialDataEntryConfiguration>(parameters, true);
        }

        /// <summary>
        /// Get an xml representation of a DataEntryConfiguration object
        /// </summary>
        /// <returns>The xml representation of the current object</returns>
        public string ToXml()
        {
            using (MemoryStream memStream = new MemoryStream())
            {
                // The XML is written to memory first and then decoded as UTF-8 text.
                serializer.Serialize(memStream, this);
                return System.Text.Encoding.UTF8.GetString(memStream.ToArray());
            }
        }
        /// <summary>
        /// Leaves the value unchanged when it is null or empty, when it has no carriage return, or
        /// when it has no "\r\n" or "\n\r" pair. Otherwise three replacements run in order; for
        /// example "a\r\nb" becomes "a\n\r\nb", then "a\n\n\rb", and finally "a\n\rb".
        /// </summary>
        private static string Sanitize(string source)
        {
            if (string.IsNullOrEmpty(source))
                return source;
            if (!source.Contains("\r"))
                return source;
            if (source.IndexOf("\r\n") < 0 && source.IndexOf("\n\r") < 0)
                return source;
            return source.Replace("\r", "\n\r").Replace("\r\n", "\n\r").Replace("\n\r", "\r");
        }
        #endregion
    }
}

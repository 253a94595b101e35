/*
 * Holds an AnyDesk session's host name and password and converts them to and from XML. Only
 * EncryptedPassword is serialized. Password is a computed view that decrypts on read and encrypts
 * on write with AnyDeskAddOn.ENCRYPTION_KEY. Loading goes through SerializationUtils, while saving
 * uses a lazily created local XmlSerializer.
 */
using System.IO;
using System.Text;
using System.Xml.Serialization;
using Daldevel.Utils;

namespace RemoteDesktopManager.AddOn
{
    public class AnyDeskConfiguration
    {
        private static XmlSerializer serializer;

        public AnyDeskConfiguration()
        {
            this.HostName = string.Empty;
            // Goes through the Password setter, so EncryptedPassword starts as whatever Encrypt
            // returns for an empty string.
            this.Password = string.Empty;
        }

        /// <summary>
        /// DefaultValue("") makes XmlSerializer omit the element when the value is an empty string.
        /// </summary>
        [System.ComponentModel.DefaultValueAttribute("")]
        public string EncryptedPassword { get; set; }

        [System.ComponentModel.DefaultValueAttribute("")]
        public string HostName { get; set; }

        /// <summary>
        /// Kept out of XML so plain text is never written; every access calls Decrypt or Encrypt
        /// afresh.
        /// </summary>
        [XmlIgnore]
        public string Password { get { return AddOnServices.Decrypt(this.EncryptedPassword, AnyDeskAddOn.ENCRYPTION_KEY); } set { this.EncryptedPassword = AddOnServices.Encrypt(value, AnyDeskAddOn.ENCRYPTION_KEY); } }

        private static XmlSerializer Serializer
        {
            get
            {
                if (serializer == null)
                {
                    serializer = new XmlSerializer(typeof(AnyDeskConfiguration));
                }
                return serializer;
            }
        }

        public static AnyDeskConfiguration FromXml(string parameters)
        {
            // Output is written by the local Serializer, but input is read through
            // SerializationUtils, so the two paths differ.
            return SerializationUtils.LoadObjectFromString<AnyDeskConfiguration>(parameters, true);
        }

        public string ToXml()
        {
            using (var stream = new MemoryStream())
            {
                Serializer.Serialize(stream, this);

                return Encoding.UTF8.GetString(stream.ToArray());
            }
        }

    }
}

/*
 * Holds the settings of an AmmyyAdmin session and converts them to and from an XML string. FromXml
 * decodes the string as UTF-8 bytes and deserializes it. ToXml serializes into memory and decodes
 * those bytes as UTF-8. Both go through one lazily created XmlSerializer.
 */
using System.ComponentModel;
using System.IO;
using System.Text;
using System.Xml.Serialization;

namespace RemoteDesktopManager.AddOn
{
	public class AmmyyAdminConfiguration
	{
		private static XmlSerializer serializer;

		public AmmyyAdminConfiguration()
		{
			Host = string.Empty;
		}

		/// <summary>
		/// With DefaultValue(false), XmlSerializer leaves the element out when the flag is false.
		/// </summary>
		[DefaultValue(false)]
		public bool ClientMode { get; set; }

		public string Host { get; set; }

		[DefaultValue(false)]
		public bool StartMinimized { get; set; }
		
		private static XmlSerializer Serializer
		{
			get
			{
				// Builds the serializer on first use and reuses it for every later FromXml and
				// ToXml call.
				if (serializer == null)
				{
					serializer = new XmlSerializer(typeof(AmmyyAdminConfiguration));
				}

				return serializer;
			}
		}

		public static AmmyyAdminConfiguration FromXml(string parameters)
		{
			// Null or empty input yields defaults: Host is empty and both flags are false.
			if (string.IsNullOrEmpty(parameters))
			{
				return new AmmyyAdminConfiguration();
			}
			else
			{
				using (var stream = new MemoryStream(Encoding.UTF8.GetBytes(parameters)))
				{

					return (AmmyyAdminConfiguration) Serializer.Deserialize(stream);
				}
			}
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

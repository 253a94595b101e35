/*
 * Snapshots the data source location from the current application options into a serializable
 * object whose string form is its serialized text.
 */
using System;
using System.Xml.Serialization;

using Daldevel.RemoteDesktopManager.Managers;

namespace Daldevel.RemoteDesktopManager.Business.Options
{
    [XmlSerializerAssembly("RemoteDesktopManager.Core.XmlSerializers")]
    [Serializable]
    public class RestartOptions
    {
        public RestartOptions()
        {
            this.DataSourceLocation = OptionManager.Options.DataSourceLocation;
        }

        public static RestartOptions Current
        {
            // Each read builds a new snapshot, so two reads can differ if the options change
            // between them.
            get { return new RestartOptions(); }
        }

        public DataSourceLocation DataSourceLocation { get; set; }

        public override string ToString()
        {
            return SerializationManager.SaveObjectToString(this);
        }
    }
}

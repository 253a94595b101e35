using System.Collections.Generic;
using System.Xml.Serialization;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// The user's own settings for the current data source.
    /// </summary>
    public class DataSourceUserSettings
    {
        public DataSourceUserSettings()
        {
            this.PMProTokenList = new List<PMProToken>();
        }

        /// <summary>
        /// The Password Manager Pro tokens, as saved.
        /// </summary>
        public PMProToken[] PMProTokenArray
        {
            get { return this.PMProTokenList.ToArray(); }
            set { this.PMProTokenList = new List<PMProToken>(value ?? new PMProToken[0]); }
        }

        [XmlIgnore]
        public List<PMProToken> PMProTokenList { get; private set; }

        /// <summary>
        /// The settings as XML, as they are kept in the user's custom security.
        /// </summary>
        public string ToXml()
        {
            return Managers.SerializationManager.SaveObjectToString(this);
        }
    }
}

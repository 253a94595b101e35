/*
 * Holds one folder record as plain data: Json.NET matches each snake_case JSON key, such as
 * access_type or parent_id, to a property through its JsonProperty attribute and writes the
 * backing field through the setter. Every value is kept as a string, so callers parse any number
 * or flag themselves.
 */
using System.Net.Http;
using Newtonsoft.Json;

namespace TeamPassManagement
{
    public class TeamPassFolder
    {
        /// <summary>
        /// Backing fields start as null and stay null for any key the JSON lacks, since the setters
        /// are their only writers.
        /// </summary>
        private string accessType;
        private string iD;
        private string level;
        private string parentID;
        private string path;
        private string personalFolder;
        private string renewalPeriod;
        private string title;

        /// <summary>
        /// AccessType
        /// </summary>
        [JsonProperty("access_type")]
        public string AccessType
        {
            // Getters return the field unchanged, with no default applied, so an empty JSON value
            // reads back as empty rather than null.
            get { return accessType; }
            set { accessType = value; }
        }

        /// <summary>
        /// ID
        /// </summary>
        [JsonProperty("id")]
        public string ID
        {
            get { return iD; }
            set { iD = value; }
        }

        /// <summary>
        /// Level
        /// </summary>
        [JsonProperty("level")]
        public string Level
        {
            get { return level; }
            set { level = value; }
        }

        /// <summary>
        /// ParentID
        /// </summary>
        [JsonProperty("parent_id")]
        public string ParentID
        {
            get { return parentID; }
            set { parentID = value; }
        }

        /// <summary>
        /// Path
        /// </summary>
        [JsonProperty("path")]
        public string Path
        {
            get { return path; }
            set { path = value; }
        }

        /// <summary>
        /// PersonalFolder
        /// </summary>
        [JsonProperty("personal_folder")]
        public string PersonalFolder
        {
            get { return personalFolder; }
            set { personalFolder = value; }
        }

        /// <summary>
        /// RenewalPeriod
        /// </summary>
        [JsonProperty("renewal_period")]
        public string RenewalPeriod
        {
            get { return renewalPeriod; }
            set { renewalPeriod = value; }
        }

        /// <summary>
        /// Title
        /// </summary>
        [JsonProperty("title")]
        public string Title
        {
            get { return title; }
            set { title = value; }
        }

        /// <summary>
        /// Json.NET can call this parameterless constructor and then assign each property found in
        /// the JSON.
        /// </summary>
        public TeamPassFolder()
        {
        }
    }
}

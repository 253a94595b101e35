/*
 * Builds and reads the application's custom-protocol URIs, which name a data source, a connection,
 * a template or a filter. The Generate methods join the protocol name, DataSourceManager.DBID and
 * a connection ID into a URI. Process takes the reverse path: ExtractUriParameters checks the
 * string and reads the action, GetKeyValuePairs splits the query into upper-cased keys, and
 * ExtractValue decodes each value. The parsed values are then copied into AutoOpenManager's static
 * properties. The two Extract...UrlOpenParameter helpers instead read parameters by position from
 * the raw string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Security;

using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.Options;
using Daldevel.Utils;

namespace Daldevel.RemoteDesktopManager.Managers
{
    public static class ProtocolHandlerManager
    {
        private const string PID = "PID";
        private const string FILTER = "FILTER";
        private const string TEMPLATE_ID = "ID";
        private const string TABTITLE = "TABTITLE";
        private const string TITLE = "TITLE";
        private const string HOSTNAME = "HOSTNAME";
        /// <summary>
        /// DATASOURCE and PID share the same text, so the PID query value is the one resolved to a
        /// data source ID.
        /// </summary>
        private const string DATASOURCE = "PID";
        private const string TAB = "TAB";
        private const string USERNAME = "UNAME";
        private const string PASSWORD = "PWD";
        private const string PORT = "PORT";
        private const string DOMAIN = "DOM";
        private const string CONNECTION_ID = "CID";
        private const string DEPARTMENT = "DEPT";
        private const string ACTION = "ACTION";

        /// <summary>
        /// Carries the values parsed from one URI. Any key that is absent is left as an empty
        /// string.
        /// </summary>
        public class ProtocolHandlerResult
        {            
            public ProtocolHandlerAction Action { get; set; }
            public string ConnectionID { get; set; }
            public string DataSourceID { get; set; }
            public string Department { get; set; }
            public string Domain { get; set; }
            public string Filter { get; set; }
            public string HostName { get; set; }
            public SecureString Password { get; set; }
            public string PortText { get; set; }
            public string TabPage { get; set; }
            public string TabTitle { get; set; }
            public string TemplateID { get; set; }
            public string UserName { get; set; }
        }

        /// <summary>
        /// Extract the parameters from the uri if needed
        /// </summary>
        /// <param name="url">The uri to extract</param>
        /// <returns>The value of the second uri parameter or empty</returns>
        public static string ExtractSessionUrlOpenParameter(Uri url)
        {
            // Splits the whole URI text on '&' and then splits the second segment on '='. For
            // "x?PID=a&CID=b" it returns "b". When there is no second segment, or that segment has
            // no '=', it returns empty.
            if (url == null)
                return string.Empty;

            string[] param = url.ToString().Split('&');
            string[] p = param.Length > 1 ? param[1].Split('=') : null;

            if (ArrayUtils.IsNullOrEmpty(p) || p.Length < 2)
                return string.Empty;

            return p[1];
        }

        /// <summary>
        /// Extract the parameters from the uri if needed
        /// </summary>
        /// <param name="url">The uri to extract</param>
        /// <returns>The value of the first uri parameter or empty</returns>
        public static string ExtractDataSourceUrlOpenParameter(Uri url)
        {
            if (url == null)
                return string.Empty;

            string[] param = url.ToString().Split('&');
            // The first segment still holds the scheme and path before the first '=', so
            // "x?PID=a&CID=b" splits into "x?PID" and "a", and "a" is returned.
            string[] p = param[0].Split('=');

            if (ArrayUtils.IsNullOrEmpty(p) || p.Length < 2)
                return string.Empty;

            return p[1];
        }

        public static string GenerateOpenUri(Connection connection)
        {
            if (connection == null)
                return string.Empty;

            // A template gets its ID under ID together with ACTION=OPEN, while other connections
            // get CID and no ACTION. In both cases the text "PID" follows the protocol name
            // directly, and DataSourceManager.DBID is added as the PID value.
            if (connection.IsTemplate)
            {
                return ProtocolHandlerConstant.URL_PROTOCOL_NAME + PID + "&AUTOOPEN=1&PID=" + DataSourceManager.DBID + "&ID=" + connection.ID.ToString() + "&ACTION=" + OPEN;
            }

            return ProtocolHandlerConstant.URL_PROTOCOL_NAME + PID + "&AUTOOPEN=1&PID=" + DataSourceManager.DBID + "&CID=" + connection.ID.ToString();
        }

        public static string GenerateFilterUri(string value)
        {
            if (string.IsNullOrEmpty(value))
                return string.Empty;

            // The value is put into the URI as given, with no escaping, under a fixed PID of
            // "SAP".
            return ProtocolHandlerConstant.URL_PROTOCOL_NAME + @"PID=SAP&FILTER=" + value;
        }

        /// <summary>
        /// Generate a URL from a connection for the alternative way to connect remotly from the client to the application
        /// </summary>
        /// <param name="connection">The connection from which we extract the url</param>
        /// <param name="action"></param>
        /// <returns>A url that can be used to launch a connection remotly</returns>
        public static string GenerateUri(Connection connection, ProtocolHandlerAction action)
        {
            if (connection == null)
                return string.Empty;

            string str = string.Empty;
            // Only Open and Edit map to text; any other action leaves ACTION empty in the
            // generated URI.
            switch (action)
            {
                case ProtocolHandlerAction.Open:
                    str = "OPEN";
                    break;
                case ProtocolHandlerAction.Edit:
                    str = "EDIT";
                    break;
            }

            if (connection.IsTemplate)
            {
                return string.Format(ProtocolHandlerConstant.URL_PROTOCOL_NAME + PID + "&AUTOOPEN=1&PID={0}&ID={1}&ACTION={2}", DataSourceManager.DBID, connection.ID, str); 
            }

            return string.Format(ProtocolHandlerConstant.URL_PROTOCOL_NAME + PID + "&AUTOOPEN=1&PID={0}&CID={1}&ACTION={2}", DataSourceManager.DBID, connection.ID, str); 
        }

        #region RDM Command manager

        /// <summary>
        /// Extract all session info and hand it to the auto open manager
        /// </summary>
        /// <param name="argument">the given uri</param>
        /// <returns>always null</returns>
        public static int? Process(string argument)
        {
            ProtocolHandlerResult uri = ExtractUriParameters(argument);

            // Returns null when parsing failed or when the URI names no data source, connection,
            // template or filter.
            if (uri == null || 
                (string.IsNullOrEmpty(uri.DataSourceID) &&
                 string.IsNullOrEmpty(uri.ConnectionID) &&
                 string.IsNullOrEmpty(uri.TemplateID) && 
                 string.IsNullOrEmpty(uri.Filter))
                 )
                return null;

            AutoOpenManager.Action = uri.Action;

            AutoOpenManager.TabTitle = uri.TabTitle;

            // ConnectionIDs always receives exactly one element, converted from ConnectionID even
            // when that value is empty.
            AutoOpenManager.ConnectionIDs = new[]{StringUtils.ToGuid(uri.ConnectionID)};
            AutoOpenManager.DataSourceID = StringUtils.ToGuid(uri.DataSourceID);
            AutoOpenManager.TemplateID = uri.TemplateID;
            AutoOpenManager.HostName = uri.HostName;
            AutoOpenManager.TabPageText = uri.TabPage;
            AutoOpenManager.Domain = uri.Domain;
            AutoOpenManager.Password = uri.Password;
            AutoOpenManager.UserName = uri.UserName;
            AutoOpenManager.Department = uri.Department;
            AutoOpenManager.PortText = uri.PortText;
            AutoOpenManager.Filter = uri.Filter;

            // Returns null on every path; the parsed values reach other code only through
            // AutoOpenManager.
            return null;
        }

        /// <summary>
        /// A missing key gives an empty string. A present value is URL-decoded unless unescapehex
        /// is false, and every call in this class uses the default of true.
        /// </summary>
        private static string ExtractValue(Dictionary<string, string> argument, string key, bool unescapehex = true)
        {
            if (!argument.ContainsKey(key))
                return string.Empty;
            if (!unescapehex)
                return argument[key];
            return HtmlUtils.UrlDecode(argument[key]);
        }

        private static Dictionary<string, string> GetKeyValuePairs(string url)
        {
             // Keeps the text after the first '?'. If there is none, IndexOf gives -1, so the
             // whole string is used.
             string[] urlSplit = url.             //let's retrieve what we want
                                    Substring(url.IndexOf("?", StringComparison.Ordinal) + 1).
                                    Split('&');
             Dictionary<string, string> ret = new Dictionary<string, string>();
            //load all into dic
             for(int i=0; i< urlSplit.Length; i += 1) {
                var split = urlSplit[i].Split('=');
                // Segments without '=' are dropped, and a value keeps only the text between the
                // first and second '='. Keys are upper-cased, so a key repeated in any letter case
                // makes Add throw ArgumentException.
                if (split.Length > 1)
                    ret.Add(split[0].ToUpper(), split[1]);
            }
            return ret;
        }

        private static ProtocolHandlerResult ExtractUriParameters(string url)
        {
            string tabTitle = null;

            if (string.IsNullOrEmpty(url))
                return null;

            //let's fix the '+"'
            string fixurl = url.Replace(ProtocolHandlerConstant.URL_PROTOCOL_NAME + ":/", ProtocolHandlerConstant.FIXED);
            url = fixurl;

            // The protocol prefix is replaced with ProtocolHandlerConstant.FIXED before this
            // check. Any string that is still not an absolute, well-formed URI is rejected with
            // null.
            if (!Uri.IsWellFormedUriString(url, UriKind.Absolute))
                return null;
            Uri a = new Uri(url);
            var kvps = GetKeyValuePairs(a.Query);

            var action = ProtocolHandlerAction.Unknow;
            // An ACTION query value takes priority over the URI host, and either one is compared
            // in upper case. For example, "ACTION=edit" gives Edit. A value other than OPEN, EDIT
            // or FILE makes the method return null.
            string host = (kvps.ContainsKey(ACTION) ? kvps[ACTION] : a.Host).ToUpperInvariant();
            switch (host)
            {
                case OPEN:
                    action = ProtocolHandlerAction.Open;
                    break;
                case EDIT:
                    action = ProtocolHandlerAction.Edit;
                    break;
                case FILE:
                    action = ProtocolHandlerAction.File;
                    break;
            }
            if (action == ProtocolHandlerAction.Unknow)
                return null;

            ProtocolHandlerResult result = new ProtocolHandlerResult();

            result.HostName = ExtractValue(kvps, HOSTNAME);
            result.TabPage = ExtractValue(kvps, TAB);
            result.TabTitle = ExtractValue(kvps, TITLE);
            // A non-empty TABTITLE overrides TITLE.
            tabTitle = ExtractValue(kvps, TABTITLE);
            if (!String.IsNullOrEmpty(tabTitle))
                result.TabTitle = tabTitle;

            result.TemplateID = ExtractValue(kvps, TEMPLATE_ID);
            result.PortText = ExtractValue(kvps, PORT);
            result.Domain = ExtractValue(kvps, DOMAIN);
            result.UserName = ExtractValue(kvps, USERNAME);
            // The decoded password is converted to a SecureString here, so ProtocolHandlerResult
            // never holds it as a plain string.
            result.Password = StringUtils.ToSecureString(ExtractValue(kvps, PASSWORD));
            result.ConnectionID = ExtractValue(kvps, CONNECTION_ID);
            result.Action = action;
            result.Department = ExtractValue(kvps, DEPARTMENT);
            // The PID value is looked up through DataSourceManager, which maps it to the stored
            // data source ID.
            result.DataSourceID = DataSourceManager.FindDataSourceIDByDBID(ExtractValue(kvps, DATASOURCE));
            result.Filter = ExtractValue(kvps, FILTER);
            
            return result;
	    }
        #endregion

        #region Const
        const string OPEN = "OPEN";
        const string EDIT = "EDIT";
        const string FILE = "FILE";
        #endregion
    }
}

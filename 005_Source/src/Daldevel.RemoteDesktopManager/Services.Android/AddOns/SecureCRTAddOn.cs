/*
 * Integrates an external SSH terminal program as a session add-on. It reports fixed metadata,
 * turns a session's XML parameters into a command line that launches the executable, and reads or
 * rewrites the user name and password inside that XML. Each parameter-based method parses the XML
 * again through SecureCRTConfiguration.FromXml, so no state is kept between calls, and the setters
 * return new XML that the caller must store. Host lookup reads a session .ini file from a Sessions
 * subfolder of either the shared sessions directory or LocalSessionFolder. Open connections are
 * found by process name.
 */
using Daldevel.RemoteDesktopManager.Business;
using static Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Managers;
using Daldevel.RemoteDesktopManager.Properties;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;

namespace RemoteDesktopManager.AddOn
{
    public class SecureCRTAddOn : BaseSessionAddOn4
    {
        public const string ADDON_ID = "{7B177B79-1C21-453c-A7B8-64C523C21CDE}";

        const string c_MacAppInBundlePath = "Contents/MacOS/SecureCRT";
        const string c_MacExeName = "SecureCRT";
        const string c_MacAppName = "SecureCRT.app";

        public static string LocalSessionFolder
        {
            get
            {
                return "";
            }
        }

        public override string AddOnDescription
        {
            get
            {
                return "VPN SecureCRT SecureShell";
            }
        }

        public override System.Guid AddOnID
        {
            get
            {
                return new Guid("{7B177B79-1C21-453c-A7B8-64C523C21CDE}");
            }
        }

        public override SessionAddOnConnectionCategory ConnectionCategory
        {
            get
            {
                return SessionAddOnConnectionCategory.SSH;
            }
        }

        public override Core.Graphics.IImage LargeImage
        {
            get
            {
                return ImageResources.VPNSecureCRTLarge;
            }
        }

        public override string Name
        {
            get
            {
                return "SecureCRT";
            }
        }

        public override Core.Graphics.IImage SmallImage
        {
            get
            {
                return ImageResources.VPNSecureCRTSmall;
            }
        }

        public override bool SupportEmbedded
        {
            get
            {
                return true;
            }
        }

        public override bool SupportPreConnect
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Chooses the folder the same way as the GetHost override, but uses
        /// sharedSessionsDirectory exactly as given, with no variable expansion.
        /// </summary>
        public static string GetHost(string sharedSessionsDirectory, string sessionName)
        {
            if (string.IsNullOrEmpty(sharedSessionsDirectory))
            {
                return getHost(LocalSessionFolder, sessionName);
            }
            return getHost(sharedSessionsDirectory, sessionName);
        }

        /// <summary>
        /// Builds switches in a fixed order (/T, /ASSETDIR, /S, /L, /PASSWORD) and then appends
        /// OtherParameters after a space. Returns null after showing a message if the installation
        /// folder or the executable cannot be found.
        /// </summary>
        public override Process ConnectExternal(string parameters)
        {
            string installationFolder = InstallationPathService.GetFullPathForApplication(Name);

            // The folder must be non-blank and contain the text "SecureCRT", or the user gets an
            // error naming this add-on.
            if (string.IsNullOrEmpty(installationFolder) || installationFolder.Trim().Length <= 0 || !installationFolder.Contains("SecureCRT"))
            {
                UIService.ShowErrorMessage(string.Format(MsgResources.UnableToFindTheXApplicationMakeSureItSInstalled, Name), false);
                return null;
            }
            SecureCRTConfiguration configuration = SecureCRTConfiguration.FromXml(parameters);
            ProcessArgumentBuilder argBuilder = new ProcessArgumentBuilder("SecureCRT");

            // /T is added only when NewTab is false.
            if (!configuration.NewTab)
                argBuilder.AddSwitch("/T");

            if (!string.IsNullOrEmpty(configuration.SharedSessionsDirectory))
            {
                // Only one trailing backslash is removed, so "C:\Shared\" becomes "C:\Shared".
                // Variables are expanded afterwards, so a trailing backslash that comes from an
                // expanded variable is kept.
                if (configuration.SharedSessionsDirectory.EndsWith("\\"))
                    configuration.SharedSessionsDirectory = configuration.SharedSessionsDirectory.Remove(configuration.SharedSessionsDirectory.Length - 1);
                argBuilder.AddSwitchAndValue("/ASSETDIR", ProcessArgumentBuilder.QuoteString(VariableService.ExpandVariables(configuration.SharedSessionsDirectory)));
            }
            // /S is always added, even when SessionName is empty.
            argBuilder.AddSwitchAndValue("/S", ProcessArgumentBuilder.QuoteString(configuration.SessionName));

            if (!string.IsNullOrEmpty(configuration.UserName))
                argBuilder.AddSwitchAndValue("/L", ProcessArgumentBuilder.QuoteString(configuration.UserName));

            if (!string.IsNullOrEmpty(configuration.Password))
                argBuilder.AddSwitchAndValue("/PASSWORD", ProcessArgumentBuilder.QuoteString(configuration.Password));

            // The executable path is resolved relative to the installation folder, inside the
            // bundle layout.
            string exePath = System.IO.Path.Combine(installationFolder, "Contents/MacOS/SecureCRT");

            if (System.IO.File.Exists(exePath))
            {
                // The builder is turned into text by string concatenation. If OtherParameters is
                // null, the command line just ends with a space.
                return Process.Start(exePath, argBuilder + " " + configuration.OtherParameters);
            }
            else
            {
                UIService.ShowWarningMessage(MsgResources.UnableToFindTheExecutable, false);
                return null;
            }
        }

        /// <summary>
        /// This platform has no editor, so any call to this method throws.
        /// </summary>
        public override ISessionEditorUserControl CreateEditor()
        {
            throw new PlatformNotSupportedException();
        }

        /// <summary>
        /// Unlike the static overload, this expands variables in the shared directory before the
        /// lookup.
        /// </summary>
        public override string GetHost(string parameters)
        {
            SecureCRTConfiguration configuration = SecureCRTConfiguration.FromXml(parameters);
            if (string.IsNullOrEmpty(configuration.SharedSessionsDirectory))
            {
                return getHost(LocalSessionFolder, configuration.SessionName);
            }
            return getHost(VariableService.ExpandVariables(configuration.SharedSessionsDirectory), configuration.SessionName);
        }

        /// <summary>
        /// Copies the matching processes into a new array, which is empty when none are running.
        /// </summary>
        public override Process[] GetOpenedConnections()
        {
            List<Process> processList = new List<Process>();
            Process[] processArray = Process.GetProcessesByName("SecureCRT");

            if (processArray.Length != 0)
            {
                processList.AddRange(processArray);
            }
            return processList.ToArray();
        }

        /// <summary>
        /// Returns "" only when parsing yields null; otherwise it returns the stored password,
        /// which may itself be null.
        /// </summary>
        public override string GetPassword(string parameters)
        {
            SecureCRTConfiguration configuration = SecureCRTConfiguration.FromXml(parameters);
            if ((configuration != null))
            {
                return configuration.Password;
            }
            return "";
        }

        public override string GetUserName(string parameters)
        {
            SecureCRTConfiguration configuration = SecureCRTConfiguration.FromXml(parameters);
            if ((configuration != null))
            {
                return configuration.UserName;
            }
            return "";
        }

        /// <summary>
        /// There is no null check here, unlike GetPassword, so the parsed configuration must be
        /// non-null.
        /// </summary>
        public override string SetPassword(string parameters, string password)
        {
            SecureCRTConfiguration configuration = SecureCRTConfiguration.FromXml(parameters);
            configuration.Password = password;
            return configuration.ToXml();
        }

        public override string SetUserName(string parameters, string userName)
        {
            SecureCRTConfiguration configuration = SecureCRTConfiguration.FromXml(parameters);
            configuration.UserName = userName;
            return configuration.ToXml();
        }

        /// <summary>
        /// Returns null for an empty directory or session name, a missing Sessions folder or .ini
        /// file, no matching line, or any exception, since all exceptions are swallowed.
        /// </summary>
        static string getHost(string directory, string sessionName)
        {
            try
            {
                string str = null;
                if (string.IsNullOrEmpty(directory))
                {
                    return null;
                }
                if (string.IsNullOrEmpty(sessionName))
                {
                    return null;
                }
                // For example, directory "D1" and session "web" resolve to D1/Sessions/web.ini.
                string path = System.IO.Path.Combine(directory, "Sessions");
                if (!Directory.Exists(path))
                {
                    return null;
                }
                string fileName = System.IO.Path.Combine(path, sessionName + ".ini");
                if (!File.Exists(fileName))
                {
                    return null;
                }
                foreach (string currentLine in File.ReadAllLines(fileName))
                {
                    // The match ignores case and the first matching line wins. Lines containing
                    // "SERIAL HOSTNAME" are skipped, so only a plain hostname entry is used.
                    if ((currentLine.ToUpper().Contains("HOSTNAME")) && (!currentLine.ToUpper().Contains("SERIAL HOSTNAME")))
                    {
                        // Takes the trimmed text after the first "D:". If "D:" is absent, IndexOf
                        // gives -1, so Substring starts at index 1 and only the first character is
                        // dropped.
                        str = currentLine.Substring(currentLine.IndexOf("D:") + 2).Trim();
                        break;
                    }
                }
                // A value that trims to empty falls through and null is returned.
                if (!string.IsNullOrEmpty(str))
                {
                    return str;
                }
            }
            catch { }
            return null;
        }
    }
}

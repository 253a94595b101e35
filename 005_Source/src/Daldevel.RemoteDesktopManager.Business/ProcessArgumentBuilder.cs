using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Builds the command line arguments of an outside application: switches, and switches followed by a value.
    /// </summary>
    public class ProcessArgumentBuilder
    {
        private readonly List<string> arguments = new List<string>();

        public ProcessArgumentBuilder(string applicationName)
        {
            ApplicationName = applicationName;
        }

        public string ApplicationName { get; private set; }

        /// <summary>Puts the value between double quotes, its own double quotes escaped.</summary>
        public static string QuoteString(string value)
        {
            string escaped = Regex.Replace(value ?? string.Empty, @"(\\*)""", @"$1$1\""");
            escaped = Regex.Replace(escaped, @"(\\+)$", @"$1$1");
            return "\"" + escaped + "\"";
        }

        public void AddSwitch(string name)
        {
            arguments.Add(name);
        }

        public void AddSwitchAndValue(string name, string value)
        {
            arguments.Add(name);
            arguments.Add(value);
        }

        public override string ToString()
        {
            return string.Join(" ", arguments);
        }
    }
}

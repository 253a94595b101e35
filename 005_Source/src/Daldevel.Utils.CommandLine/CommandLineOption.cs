using System;

namespace Daldevel.Utils.CommandLine
{
    /// <summary>
    /// A command line switch, known by one or more names. A name ending with ':', or any name of an option that
    /// takes a value, takes the value after the colon ("/datasource:ID", "/host:server"); the others stand alone
    /// ("/close"). Switches may start with '/', '-' or "--".
    /// </summary>
    public abstract class CommandLineOption
    {
        protected CommandLineOption(params string[] switches)
        {
            this.Switches = switches ?? new string[0];
        }

        public string[] Switches { get; }

        /// <summary>
        /// Whether the option takes a value after its name.
        /// </summary>
        protected virtual bool TakesValue => false;

        /// <summary>
        /// Takes the argument when it is one of this option's switches.
        /// </summary>
        /// <returns>True when the argument was this option.</returns>
        public bool Parse(string argument)
        {
            if (string.IsNullOrEmpty(argument))
            {
                return false;
            }

            string text = argument.TrimStart('/', '-');
            foreach (string name in this.Switches)
            {
                if (string.IsNullOrEmpty(name))
                {
                    continue;
                }

                if (this.TakesValue || name.EndsWith(":", StringComparison.Ordinal))
                {
                    string prefix = name.TrimEnd(':') + ":";
                    if (text.StartsWith(prefix, StringComparison.OrdinalIgnoreCase))
                    {
                        this.OnFound(text.Substring(prefix.Length).Trim('"'));
                        return true;
                    }
                }
                else if (string.Equals(text, name, StringComparison.OrdinalIgnoreCase))
                {
                    this.OnFound(null);
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Called when the option is on the command line, with its value (null for a switch without value).
        /// </summary>
        protected abstract void OnFound(string value);
    }
}

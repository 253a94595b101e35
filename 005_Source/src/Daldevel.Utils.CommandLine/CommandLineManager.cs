using System;
using System.Collections.Generic;
using System.Linq;

namespace Daldevel.Utils.CommandLine
{
    /// <summary>
    /// The switches a program accepts on its command line, and the reading of a command line against them.
    /// </summary>
    public class CommandLineManager
    {
        private readonly List<CommandLineOption> options = new List<CommandLineOption>();

        /// <summary>
        /// Written when the command line holds an argument that is no known switch (usually the help).
        /// </summary>
        public string DefaultMessage { get; set; }

        public CommandLineOption GetCommandLineOptionBySwitch(string name)
        {
            return this.options.FirstOrDefault(o => o.Switches.Any(s => string.Equals(s, name, StringComparison.OrdinalIgnoreCase)));
        }

        /// <summary>
        /// Reads the arguments: each one is given to the switch it names.
        /// </summary>
        /// <returns>False when an argument is no known switch; the default message is then written.</returns>
        public bool Process(string[] args)
        {
            if (args == null)
            {
                return false;
            }

            foreach (var argument in args)
            {
                if (!this.options.Any(o => o.Parse(argument)))
                {
                    if (!string.IsNullOrEmpty(this.DefaultMessage))
                    {
                        Console.WriteLine(this.DefaultMessage);
                    }

                    return false;
                }
            }

            return true;
        }

        public void RegisterCommandLineSwitch(CommandLineOption option)
        {
            if (option != null)
            {
                this.options.Add(option);
            }
        }

        /// <summary>
        /// Forgets the switches and what was read, for a new command line.
        /// </summary>
        public void Reset()
        {
            this.options.Clear();
        }
    }
}

using System.Collections.Generic;

namespace Daldevel.Utils.CommandLine
{
    /// <summary>
    /// A switch with a value; each time it is given adds a value.
    /// </summary>
    public class ValueCommandLineOption : CommandLineOption
    {
        private readonly List<string> values = new List<string>();

        public ValueCommandLineOption(params string[] switches)
            : base(switches)
        {
        }

        public string[] Values
        {
            get { return this.values.ToArray(); }
        }

        protected override bool TakesValue => true;

        protected override void OnFound(string value)
        {
            this.values.Add(value ?? string.Empty);
        }
    }
}

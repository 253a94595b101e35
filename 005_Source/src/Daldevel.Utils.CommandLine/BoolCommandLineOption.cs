namespace Daldevel.Utils.CommandLine
{
    /// <summary>
    /// A switch without value: it is there or not.
    /// </summary>
    public class BoolCommandLineOption : CommandLineOption
    {
        public BoolCommandLineOption(params string[] switches)
            : base(switches)
        {
        }

        public bool Found { get; private set; }

        protected override void OnFound(string value)
        {
            this.Found = true;
        }
    }
}

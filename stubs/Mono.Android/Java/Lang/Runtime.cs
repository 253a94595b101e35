// Stand-in for Mono.Android's Java.Lang.Runtime: runs programs of this machine.
using System.Diagnostics;
using System.Linq;

namespace Java.Lang
{
	public class Runtime
	{
		private static readonly Runtime runtime = new Runtime();

		private Runtime()
		{
		}

		public static Runtime GetRuntime()
		{
			return runtime;
		}

		public Process Exec(string[] progArray)
		{
			var startInfo = new ProcessStartInfo(progArray[0], string.Join(" ", progArray.Skip(1).Select(Quote)))
			{
				UseShellExecute = false,
				RedirectStandardInput = true,
				RedirectStandardOutput = true,
				RedirectStandardError = true
			};
			return new Process(System.Diagnostics.Process.Start(startInfo));
		}

		// Quotes one argument so that the runtime's command-line parsing gives it back unchanged.
		private static string Quote(string argument)
		{
			if (argument.Length > 0 && argument.IndexOfAny(new[] { ' ', '\t', '"', '\\' }) < 0)
				return argument;

			var quoted = new System.Text.StringBuilder("\"");
			int backslashes = 0;
			foreach (var c in argument)
			{
				if (c == '\\')
				{
					backslashes++;
					continue;
				}

				quoted.Append('\\', c == '"' ? backslashes * 2 + 1 : backslashes).Append(c);
				backslashes = 0;
			}

			return quoted.Append('\\', backslashes * 2).Append('"').ToString();
		}
	}
}

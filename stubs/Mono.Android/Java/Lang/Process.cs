// Stand-in for Mono.Android's Java.Lang.Process: a program running on this machine. Its output is read and
// dropped so that it never blocks on a full pipe (no caller reads it).
using System.Threading.Tasks;

namespace Java.Lang
{
	public class Process
	{
		private readonly System.Diagnostics.Process process;

		internal Process(System.Diagnostics.Process process)
		{
			this.process = process;
			process.OutputDataReceived += (sender, e) => { };
			process.ErrorDataReceived += (sender, e) => { };
			process.BeginOutputReadLine();
			process.BeginErrorReadLine();
		}

		public void Destroy()
		{
			try
			{
				if (!process.HasExited)
					process.Kill();
			}
			catch (System.InvalidOperationException)
			{
				// It exited meanwhile.
			}
		}

		public Task<int> WaitForAsync()
		{
			return Task.Run(() =>
			{
				process.WaitForExit();
				return process.ExitCode;
			});
		}
	}
}

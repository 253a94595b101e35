using System.Diagnostics;

namespace Daldevel.RemoteDesktopManager.Business
{
    /// <summary>
    /// Runs the command line of the tool with the shell of the device and gives what it wrote.
    /// </summary>
    public class CommandLineSessionToolRunner : ISessionToolRunner
    {
        public ToolExecuteResult Execute(Connection sessionTool, Connection currentConnection)
        {
            var startInfo = new ProcessStartInfo("sh", "-c \"" + sessionTool.Tools.CommandLine.Replace("\\", "\\\\").Replace("\"", "\\\"") + "\"")
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                WorkingDirectory = sessionTool.CommandLineWorkingDirectory ?? string.Empty
            };

            using (var process = Process.Start(startInfo))
            {
                var error = process.StandardError.ReadToEndAsync();
                var output = process.StandardOutput.ReadToEnd() + error.Result;
                process.WaitForExit();
                return new ToolExecuteResult { Success = process.ExitCode == 0, Output = output };
            }
        }
    }
}

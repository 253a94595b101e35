/*
 * Pulls a single named entry out of a xar archive by running the external xar command. The archive
 * is first listed to confirm the entry and to get the name xar reports for it. The entry is then
 * extracted into a fresh GUID-named folder under the temp path, and the path of the extracted file
 * is returned. Paths are wrapped in single quotes after passing through EscapeArgument.
 */
using System;
using System.Diagnostics;
using System.IO;
using static Daldevel.RemoteDesktopManager.Kernel;

namespace Daldevel.RemoteDesktopManager.Business
{
    public static class XarHelper
    {
        public static string ExtractFileFromXarFile(string xarFilename, string internalFilename, out string tempDirectory)
        {
            string actualFilenameInXAR = null;
            if (File.Exists(xarFilename))
            {
                // Create an output directory
                string tempDir = System.IO.Path.GetTempPath();
                tempDirectory = Path.Combine(tempDir, System.Guid.NewGuid().ToString());
                // The folder is created and handed back through tempDirectory even when extraction
                // later fails and null is returned, so the caller owns its cleanup.
                Directory.CreateDirectory(tempDirectory);

                // Find the internal filename
                actualFilenameInXAR = GetActualFilenameFromXar(xarFilename, internalFilename);
                if (!string.IsNullOrEmpty(actualFilenameInXAR))
                {
                    using (Process xarRunProcess = System.Diagnostics.Process.Start(new ProcessStartInfo
                    {
                        FileName = "xar",
                        Arguments = $"-x -f '{EscapeArgument(xarFilename)}' -n '{EscapeArgument(internalFilename)}'",
                        UseShellExecute = false,
                        WorkingDirectory = tempDirectory
                    }))
                    {
                        // Blocks until xar exits. Its exit code is not checked; success is judged
                        // only by the file appearing in the folder.
                        xarRunProcess.WaitForExit();
                    }

                    string actualFilePath = Path.Combine(tempDirectory, actualFilenameInXAR);
                    if (File.Exists(actualFilePath))
                    {
                        return actualFilePath;
                    }
                }

                return null;
            }
            tempDirectory = null;
            return null;
        }

        private static string GetActualFilenameFromXar(string xarFilename, string internalFilename)
        {
            var proc = System.Diagnostics.Process.Start(new ProcessStartInfo
            {
                FileName = "xar",
                Arguments = $"-tf '{EscapeArgument(xarFilename)}' '{EscapeArgument(internalFilename)}'",
                UseShellExecute = false,
                RedirectStandardOutput = true
            });
            proc.WaitForExit();
            // The first output line is taken as the entry's name; with no output this is null,
            // which skips extraction.
            return proc.StandardOutput.ReadLine();
        }

        /// <summary>
        /// Each quote becomes '\'' to close the quoting, add an escaped quote and reopen it, so
        /// O'Brien turns into O'\''Brien; null stays null.
        /// </summary>
        private static string EscapeArgument(string value) => value?.Replace("'", "'\\''");
    }
}

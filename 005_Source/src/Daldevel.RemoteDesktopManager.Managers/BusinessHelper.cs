using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Threading;

namespace Daldevel.RemoteDesktopManager.Managers
{
    /// <summary>
    /// Business helpers: host and port strings, commands of the entry events, and the options read or written by path.
    /// </summary>
    public static class BusinessHelper
    {
        #region Host and port

        /// <summary>
        /// Adds the port to a host that has none ("host" and 8080 give "host:8080", "http://host/path" gives
        /// "http://host:8080/path"); a port below 1 is ignored.
        /// </summary>
        public static string AddPortToHost(string host, int port)
        {
            if (string.IsNullOrEmpty(host) || port < 1 || ExtractPort(host, -1) > 0)
            {
                return host;
            }

            var start = host.IndexOf("://", StringComparison.Ordinal);
            start = start < 0 ? 0 : start + 3;
            var end = host.IndexOf('/', start);
            end = end < 0 ? host.Length : end;
            var authority = host.Substring(start, end - start);
            var isIPv6 = authority.IndexOf(':') >= 0 && !authority.StartsWith("[", StringComparison.Ordinal);
            return host.Substring(0, start) + (isIPv6 ? "[" + authority + "]" : authority) + ":" + port.ToString(CultureInfo.InvariantCulture) + host.Substring(end);
        }

        /// <summary>
        /// Reads the port written in the host ("host:8080", "[::1]:8080", "http://host:8080/path").
        /// </summary>
        public static int ExtractPort(string host, int defaultPort)
        {
            var separator = FindPortSeparator(host);
            if (separator < 0)
            {
                return defaultPort;
            }

            var end = separator + 1;
            while (end < host.Length && char.IsDigit(host[end]))
            {
                end++;
            }

            return int.TryParse(host.Substring(separator + 1, end - separator - 1), NumberStyles.None, CultureInfo.InvariantCulture, out var port) ? port : defaultPort;
        }

        /// <summary>
        /// Removes the port from the host.
        /// </summary>
        public static string TrimPort(string host)
        {
            var separator = FindPortSeparator(host);
            if (separator < 0)
            {
                return host;
            }

            var result = host.Substring(0, separator);
            return result.StartsWith("[", StringComparison.Ordinal) && result.EndsWith("]", StringComparison.Ordinal) ? result.Substring(1, result.Length - 2) : result;
        }

        private static int FindPortSeparator(string host)
        {
            if (string.IsNullOrEmpty(host))
            {
                return -1;
            }

            var start = host.IndexOf("://", StringComparison.Ordinal);
            start = start < 0 ? 0 : start + 3;
            var end = host.IndexOf('/', start);
            var authority = end < 0 ? host.Substring(start) : host.Substring(start, end - start);

            int index;
            if (authority.StartsWith("[", StringComparison.Ordinal))
            {
                var close = authority.IndexOf(']');
                index = close > 0 && close + 1 < authority.Length && authority[close + 1] == ':' ? close + 1 : -1;
            }
            else
            {
                // A host with several colons is an IPv6 address without port.
                index = authority.IndexOf(':') == authority.LastIndexOf(':') ? authority.IndexOf(':') : -1;
            }

            if (index < 0 || index + 1 >= authority.Length || !char.IsDigit(authority[index + 1]))
            {
                return -1;
            }

            return start + index;
        }

        #endregion

        #region Commands

        /// <summary>
        /// Runs the command line of an entry event.
        /// </summary>
        /// <param name="commandLine">The program, quoted when it holds spaces, followed by its arguments.</param>
        /// <param name="useDefaultWorkingDirectory">Runs in the folder of the program instead of <paramref name="workingDirectory"/>.</param>
        /// <param name="workingDirectory">The folder to run in; the current folder when null.</param>
        /// <param name="waitForExit">Waits for the end of the program.</param>
        /// <param name="timeout">The longest wait in seconds; 0 waits until the end.</param>
        /// <param name="expandVariables">Resolves the variables of the command line first.</param>
        /// <param name="pause">The pause in seconds after the program started or ended.</param>
        public static void RunCommandLine(string commandLine, bool useDefaultWorkingDirectory, string workingDirectory, bool waitForExit, int timeout, bool expandVariables, int pause)
        {
            if (string.IsNullOrWhiteSpace(commandLine))
            {
                return;
            }

            var text = (expandVariables ? VariableManager.ExpandVariables(commandLine) : commandLine).Trim();
            SplitCommandLine(text, out var fileName, out var arguments);

            var startInfo = new ProcessStartInfo(fileName, arguments) { UseShellExecute = false };
            var directory = useDefaultWorkingDirectory ? Path.GetDirectoryName(fileName) : workingDirectory;
            if (!string.IsNullOrEmpty(directory) && Directory.Exists(directory))
            {
                startInfo.WorkingDirectory = directory;
            }

            try
            {
                using (var process = Process.Start(startInfo))
                {
                    if (waitForExit && process != null)
                    {
                        if (timeout > 0)
                        {
                            process.WaitForExit(timeout * 1000);
                        }
                        else
                        {
                            process.WaitForExit();
                        }
                    }
                }
            }
            catch (Exception e) when (e is Win32Exception || e is InvalidOperationException || e is FileNotFoundException)
            {
                LogManager.LogSilentError(e);
                return;
            }

            if (pause > 0)
            {
                Thread.Sleep(pause * 1000);
            }
        }

        private static void SplitCommandLine(string commandLine, out string fileName, out string arguments)
        {
            if (commandLine.StartsWith("\"", StringComparison.Ordinal))
            {
                var close = commandLine.IndexOf('"', 1);
                if (close > 0)
                {
                    fileName = commandLine.Substring(1, close - 1);
                    arguments = commandLine.Substring(close + 1).Trim();
                    return;
                }
            }

            var space = commandLine.IndexOf(' ');
            fileName = space < 0 ? commandLine : commandLine.Substring(0, space);
            arguments = space < 0 ? string.Empty : commandLine.Substring(space + 1).Trim();
        }

        #endregion

        #region Properties by path

        /// <summary>
        /// Reads a property of an object found through a path of properties ("Terminal.Font").
        /// </summary>
        public static object GetProperty(object instance, string containerPath, string propertyName)
        {
            var container = GetContainer(instance, containerPath);
            var property = container?.GetType().GetProperty(propertyName, BindingFlags.Public | BindingFlags.Instance);
            return property?.GetValue(container, null);
        }

        /// <summary>
        /// Writes a property of an object found through a path of properties, converting the value to its type.
        /// </summary>
        /// <returns>False when the property does not exist, is read only or the value does not convert.</returns>
        public static bool SetProperty(object instance, string containerPath, string propertyName, object value)
        {
            var container = GetContainer(instance, containerPath);
            var property = container?.GetType().GetProperty(propertyName, BindingFlags.Public | BindingFlags.Instance);
            if (property == null || !property.CanWrite)
            {
                return false;
            }

            try
            {
                object converted = value;
                if (value != null && !property.PropertyType.IsInstanceOfType(value))
                {
                    var converter = TypeDescriptor.GetConverter(property.PropertyType);
                    converted = value is string text
                        ? converter.ConvertFromString(null, CultureInfo.InvariantCulture, text)
                        : converter.ConvertFrom(null, CultureInfo.InvariantCulture, value);
                }

                property.SetValue(container, converted, null);
                return true;
            }
            catch (Exception e)
            {
                // The converters report an invalid value with a plain Exception.
                LogManager.LogDebug(e);
                return false;
            }
        }

        private static object GetContainer(object instance, string containerPath)
        {
            var container = instance;
            if (string.IsNullOrEmpty(containerPath))
            {
                return container;
            }

            foreach (var name in containerPath.Split('.'))
            {
                var property = container?.GetType().GetProperty(name, BindingFlags.Public | BindingFlags.Instance);
                container = property?.GetValue(container, null);
            }

            return container;
        }

        #endregion
    }
}

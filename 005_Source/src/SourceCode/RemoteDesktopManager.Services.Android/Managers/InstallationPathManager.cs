/*
 * Works out where external tools for each connection type are installed, by combining the
 * installation path entries declared by the connection type descriptors with paths and executable
 * overrides stored in the user options. Lookups go through Find by name, and GetPaths picks the
 * stored path from either a named options property (read by reflection) or the custom installation
 * path list, falling back to the first default directory that exists. EnsureConfigured and
 * CheckFileNameIsValid check that a candidate directory really holds the expected files. Save
 * writes a path and an executable override back into the shared options object and then persists
 * the options once.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Daldevel.RemoteDesktopManager.Business;
using Daldevel.RemoteDesktopManager.Business.Options;
using Daldevel.Utils;

namespace Daldevel.RemoteDesktopManager.Managers
{
    public static class InstallationPathManager
    {
        /// <summary>
        /// Rebuilt on every access by flattening the installation path entries of all connection
        /// type descriptors in descriptor order, so callers get a fresh array and duplicates across
        /// descriptors are kept.
        /// </summary>
        public static InstallationPathInfo[] Paths
        {
            get
            {
                var paths = new List<InstallationPathInfo>();

                foreach (var descriptor in ApplicationManager.ConnectionTypeDescriptors)
                {
                    foreach (var path in descriptor.InstallationPathInfos)
                    {
                        paths.Add(path);
                    }
                }

                return paths.ToArray();
            }
        }

        public static bool CheckFileNameIsValid(string basePath, InstallationPathInfo installationPathInfo)
        {
            return CheckFileNameIsValid(basePath, installationPathInfo, null);
        }

        /// <summary>
        /// When CheckFileNames is non-empty, every listed file must exist under the expanded base
        /// path, and any one ending in ".exe" (any case) also needs a matching ".exe.config" beside
        /// it. Otherwise the stored executable override for the entry name is checked, and only if
        /// none is stored is customExecutableOverride used. With no check files and no overrides
        /// the result is false.
        /// </summary>
        public static bool CheckFileNameIsValid(string basePath, InstallationPathInfo installationPathInfo, string customExecutableOverride)
        {
            basePath = VariableManager.ExpandVariables(basePath);

            if (!installationPathInfo.CheckFileNames.IsNullOrEmpty())
            {
                foreach (var checkFileName in installationPathInfo.CheckFileNames)
                {
                    var path = CombinePath(basePath, checkFileName);

                    if (!File.Exists(path))
                    {
                        return false;
                    }

                    if (path.EndsWith(".exe", StringComparison.OrdinalIgnoreCase))
                    {
                        if (!File.Exists(path + ".config"))
                        {
                            return false;
                        }
                    }
                }

                return true;
            }

            // A stored override takes precedence, so customExecutableOverride is ignored whenever
            // the options already hold a non-empty override for this name.
            var executableOverride = GetExecutableOverride(installationPathInfo.Name);

            if (!string.IsNullOrEmpty(executableOverride))
            {
                return File.Exists(CombinePath(basePath, executableOverride));
            }

            if (!string.IsNullOrEmpty(customExecutableOverride))
            {
                return File.Exists(CombinePath(basePath, customExecutableOverride));
            }

            return false;
        }

        public static bool EnsureConfigured(string name)
        {
            return EnsureConfigured(name, true);
        }

        /// <summary>
        /// The loop body runs at most once, because installationPathInfo is cleared at its end; the
        /// prompt flag is not read here. Returns false for an unknown name or a null PathValue.
        /// </summary>
        public static bool EnsureConfigured(string name, bool prompt)
        {
            var installationPathInfo = Find(name);
            while (installationPathInfo is not null)
            {
                if (installationPathInfo.PathValue is not null)
                {
                    foreach (var p in installationPathInfo.PathValue)
                    {
                        // Each stored entry is expanded, null-safe and stripped of illegal path
                        // characters before it is tested as a directory.
                        var fullPath = FileUtils.TrimIllegalPathChars(VariableManager.ExpandVariables(StringUtils.NullToEmpty(p)));

                        if (!string.IsNullOrEmpty(fullPath))
                        {
                            if (Directory.Exists(fullPath))
                            {
                                if (CheckFileNameIsValid(fullPath, installationPathInfo))
                                {
                                    return true;
                                }
                            }
                        }

                        // Default paths are tried only when an entry expands to empty, e.g.
                        // PathValue [""] with DefaultPaths ["A", "B"] checks A then B and returns
                        // true at the first existing directory that passes CheckFileNameIsValid.
                        if (string.IsNullOrEmpty(fullPath))
                        {
                            if (installationPathInfo.DefaultPaths is null || installationPathInfo.DefaultPaths.Length <= 0)
                                continue;

                            for (var i = 0; i < installationPathInfo.DefaultPaths.Length; i++)
                            {
                                fullPath = FileUtils.TrimIllegalPathChars(VariableManager.ExpandVariables(installationPathInfo.DefaultPaths[i]));

                                if (!Directory.Exists(fullPath))
                                    continue;

                                if (!CheckFileNameIsValid(fullPath, installationPathInfo))
                                {
                                    continue;
                                }

                                return true;
                            }
                        }
                    }
                }

                installationPathInfo = null;
            }

            return false;
        }

        /// <summary>
        /// Linear search over a freshly built Paths array with an exact, case-sensitive name match;
        /// the first match wins when names repeat, and null means no match.
        /// </summary>
        public static InstallationPathInfo Find(string name)
        {
            foreach (var path in Paths)
            {
                if (path.Name == name)
                {
                    return path;
                }
            }

            return null;
        }

        /// <summary>
        /// Returns the Path of the first executable override whose name matches exactly, or null
        /// when none does.
        /// </summary>
        public static string GetExecutableOverride(string applicationName)
        {
            foreach (var custom in OptionManager.Options.ExecutableOverrideArray)
            {
                if (custom.Name == applicationName)
                {
                    return custom.Path;
                }
            }

            return null;
        }

        /// <summary>
        /// Returns null for an unknown name or when GetPaths yields null; otherwise the first
        /// resolved path. When select is true and more than one path is stored, null is returned
        /// instead, so a caller asking for a single selection gets nothing for ambiguous
        /// configurations.
        /// </summary>
        public static string GetPath(string name, bool fullPath, bool withDefault, bool select)
        {
            var installationPathInfo = Find(name);

            while (installationPathInfo is not null)
            {
                var paths = GetPaths(installationPathInfo, fullPath, withDefault);

                if (paths is null)
                {
                    break;
                }
                else if (paths.Length > 0)
                {
                    if (select && paths.Length != 1)
                    {
                        break;
                    }

                    return paths[0];
                }

                return string.Empty;
            }

            return null;
        }

        /// <summary>
        /// The loop acts as a null check: it returns on its first pass, or null when the name is
        /// not found.
        /// </summary>
        public static string[] GetPaths(string name, bool fullPath, bool withDefault)
        {
            var applicationInfo = Find(name);
            while (applicationInfo is not null)
            {
                return GetPaths(applicationInfo, fullPath, withDefault);
            }

            return null;
        }

        /// <summary>
        /// Entries without an OptionPropertyName read from the custom installation path list by
        /// name, while the rest read the named string property of the options by reflection. An
        /// empty stored value falls back, when withDefault is set, to the first default path that
        /// exists as a directory after variable expansion, else to a single empty string. The loops
        /// run at most once and act as branches.
        /// </summary>
        public static string[] GetPaths(InstallationPathInfo installationPathInfo, bool fullPath, bool withDefault)
        {
            while (installationPathInfo is not null)
            {
                var optionPropertyName = installationPathInfo.OptionPropertyName;

                while (optionPropertyName is null)
                {
                    foreach (var custom in OptionManager.Options.CustomInstallationPathArray)
                    {
                        if (custom.Name == installationPathInfo.Name)
                        {
                            if (!string.IsNullOrEmpty(custom.Path))
                            {
                                // A non-empty custom path wins over defaults and is split into its
                                // separated entries.
                                return SplitPath(custom.Path, fullPath);
                            }

                            if (withDefault)
                            {
                                if (installationPathInfo.DefaultPaths is not null)
                                {
                                    // The default path is returned expanded but not trimmed or
                                    // made absolute, whatever fullPath says.
                                    var defaultPath = installationPathInfo.DefaultPaths.Select(VariableManager.ExpandVariables).FirstOrDefault(Directory.Exists);
                                    if (!string.IsNullOrEmpty(defaultPath))
                                    {
                                        return new string[] { defaultPath };
                                    }
                                }
                            }

                            return new string[] { string.Empty };
                        }
                    }

                    // Reached when no custom entry matches the name; the same default fallback
                    // applies as for a matching entry with an empty path.
                    if (withDefault)
                    {
                        if (installationPathInfo.DefaultPaths is not null)
                        {
                            var defaultPath = installationPathInfo.DefaultPaths.Select(VariableManager.ExpandVariables).FirstOrDefault(Directory.Exists);
                            if (!string.IsNullOrEmpty(defaultPath))
                            {
                                return new string[] { defaultPath };
                            }
                        }
                    }

                    return new string[] { string.Empty };
                }

                // A property that is missing or not a string gives null here and is handled as an
                // empty value.
                var path = ReflectionUtils.GetPropertyValue(OptionManager.Options, installationPathInfo.OptionPropertyName) as string;
                if (string.IsNullOrEmpty(path))
                {
                    if (withDefault)
                    {
                        if (installationPathInfo.DefaultPaths is not null)
                        {
                            path = installationPathInfo.DefaultPaths.Select(VariableManager.ExpandVariables).FirstOrDefault(Directory.Exists);
                            if (!string.IsNullOrEmpty(path))
                            {
                                return new string[] { path };
                            }
                        }
                    }

                    return new string[] { string.Empty };
                }

                return SplitPath(path, fullPath);
            }

            return null;
        }

        /// <summary>
        /// The path is set before the override because only SetExecutableOverride saves the
        /// options, so both changes are persisted by that single save. A null entry changes
        /// nothing.
        /// </summary>
        public static void Save(InstallationPathInfo installationPathInfo, string path, string executableOverride)
        {
            if (installationPathInfo is null)
            {
                return;
            }

            SetOptionPropertyValue(installationPathInfo, path);

            SetExecutableOverride(installationPathInfo, executableOverride);
        }

        /// <summary>
        /// Splits on the platform path separator, so null or empty input yields one empty entry.
        /// With fullPath false the pieces are returned unchanged. With fullPath true each non-empty
        /// piece is expanded, trimmed of illegal characters and made absolute, and one that trims
        /// to nothing becomes empty, so the array length always equals the number of pieces.
        /// </summary>
        public static string[] SplitPath(string path, bool fullPath)
        {
            var paths = path.NullToEmpty().Split(new[] { Path.PathSeparator });

            for (var i = 0; i < paths.Length; i += 1)
            {
                if (!fullPath)
                {
                    continue;
                }

                if (string.IsNullOrEmpty(paths[i]))
                {
                    continue;
                }

                var fullPath2 = FileUtils.TrimIllegalPathChars(VariableManager.ExpandVariables(paths[i]));

                if (!string.IsNullOrEmpty(fullPath2))
                {
                    paths[i] = GetFullPath(fullPath2);
                }
                else
                {
                    paths[i] = string.Empty;
                }
            }

            return paths;
        }

        /// <summary>
        /// Skipping the combine when either side is empty returns the other side unchanged, e.g.
        /// ("", "tool.exe") gives "tool.exe".
        /// </summary>
        private static string CombinePath(string a, string b)
        {
            if (string.IsNullOrEmpty(a))
            {
                return b;
            }

            if (string.IsNullOrEmpty(b))
            {
                return a;
            }

            return FileUtils.Combine(a, b);
        }

        /// <summary>
        /// Path.GetFullPath throws on some malformed paths; the raw text is returned in that case
        /// so SplitPath still yields an entry.
        /// </summary>
        private static string GetFullPath(string path)
        {
            try
            {
                return Path.GetFullPath(path);
            }
            catch
            {
                return path;
            }
        }

        /// <summary>
        /// An empty override removes the entry with a matching name, while a non-empty one updates
        /// the matching entry or appends a new one. The options are saved in both cases, but not
        /// when installationPathInfo is null.
        /// </summary>
        private static void SetExecutableOverride(InstallationPathInfo installationPathInfo, string executableOverride)
        {
            if (installationPathInfo is null)
            {
                return;
            }

            while (installationPathInfo is not null)
            {
                if (string.IsNullOrEmpty(executableOverride))
                {
                    // The index found in ExecutableOverrideArray is used to remove from
                    // ExecutableOverrideList, so only the first entry with the name is removed.
                    for (var i = 0; i < OptionManager.Options.ExecutableOverrideArray.Length; i += 1)
                    {
                        if (OptionManager.Options.ExecutableOverrideArray[i].Name != installationPathInfo.Name)
                        {
                            continue;
                        }

                        OptionManager.Options.ExecutableOverrideList.RemoveAt(i);
                        break;
                    }

                    break;
                }

                // Executable overrides reuse the CustomInstallationPath type, with Path holding
                // the override value.
                Option.CustomInstallationPath custom = null;

                foreach (var c in OptionManager.Options.ExecutableOverrideArray)
                {
                    if (c.Name != installationPathInfo.Name)
                    {
                        continue;
                    }

                    custom = c;
                    break;
                }

                if (custom is null)
                {
                    custom = new Option.CustomInstallationPath();
                    custom.Name = installationPathInfo.Name;
                    OptionManager.Options.ExecutableOverrideList.Add(custom);
                }

                custom.Path = executableOverride;
                break;
            }

            OptionManager.SaveOptions(false);
        }

        /// <summary>
        /// Entries without an OptionPropertyName update the first custom installation path with the
        /// same name, or append a new one. The others write the path into the named options
        /// property by reflection. Nothing is saved here; Save relies on SetExecutableOverride
        /// running next.
        /// </summary>
        private static void SetOptionPropertyValue(InstallationPathInfo installationPathInfo, string path)
        {
            while (installationPathInfo is not null)
            {
                var optionPropertyName = installationPathInfo.OptionPropertyName;

                while (optionPropertyName is null)
                {
                    foreach (var option in OptionManager.Options.CustomInstallationPathArray)
                    {
                        if (option.Name == installationPathInfo.Name)
                        {
                            option.Path = path;
                            return;
                        }
                    }

                    OptionManager.Options.CustomInstallationPathList.Add(new Option.CustomInstallationPath { Name = installationPathInfo.Name, Path = path });
                    return;
                }

                ReflectionUtils.SetPropertyValue(OptionManager.Options, installationPathInfo.OptionPropertyName, path);
                break;
            }
        }
    }
}

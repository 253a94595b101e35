/*
 * Keeps the application's localization state in one place: a translation source, a list of
 * installed languages built once at type initialization, and the thread culture as it was before
 * any language was applied. Setting CurrentLanguage turns a culture name into a CultureInfo,
 * applies it to the calling thread, and, once the UI service is up, saves it in the options and
 * tells every connection type descriptor that the culture changed. The lookup helpers ask the
 * source for a translation and fall back to the key, the enum name or null when nothing is found.
 * The nested Resources class serves fixed strings either straight from the generated resource
 * classes or through the source. ApplicationLocalizationSource adds literal-code prefixes and
 * developer error reporting on top of LocalizationSource.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using Daldevel.RemoteDesktopManager.Business;
using static Daldevel.RemoteDesktopManager.Kernel;
using Daldevel.RemoteDesktopManager.Localizations;
using Daldevel.RemoteDesktopManager.Properties;
using Client.Helpers;
using Daldevel.Utils;

namespace Daldevel.RemoteDesktopManager.Managers
{
    public static class LocalizationManager
    {
        public const string ValueTag = "[Value]";
        /// <summary>
        /// Backing instance for Source; it is also the object Initialize installs as
        /// LocalizationSource.Default, so both paths use the same registrations.
        /// </summary>
        private static readonly ApplicationLocalizationSource PrivateSource;
        private static readonly List<LanguageInfo> PrivateLanguageInfos;
        /// <summary>
        /// Captured in the static constructor before anything here changes the thread culture, and
        /// exposed as OriginalCultureInfo; unlike InitialCultureInfo, it is never reassigned.
        /// </summary>
        private static readonly CultureInfo TrueInitialCultureInfo;

        /// <summary>
        /// The order matters: the list must exist before FillLanguages adds to it through
        /// LanguageInfos, and the sort must run before the System entry is inserted so that entry
        /// stays first.
        /// </summary>
        static LocalizationManager()
        {
            PrivateSource = new ApplicationLocalizationSource();
            PrivateLanguageInfos = new List<LanguageInfo>();
            // Reads the culture of whichever thread first touches this class, which is the culture
            // the process started with unless something changed it earlier.
            TrueInitialCultureInfo = Thread.CurrentThread.CurrentCulture;

            FillLanguages();
            // Ordinal comparison sorts by raw character codes of the English names, so "French
            // (France)" comes before "German (Germany)", and any upper-case letter comes before
            // every lower-case one.
            LanguageInfos.Sort((left, right) => string.CompareOrdinal(left.Text, right.Text));
            // The System entry goes in at index 0 after sorting so it is always the first choice.
            // It carries the fallback language as its culture name and the running assembly's
            // version instead of a satellite file version.
            LanguageInfos.Insert(0, new LanguageInfo(UIResources.lblSystem, ConfigurationManager.FallbackLanguage, Assembly.GetExecutingAssembly().GetName().Version.ToString()));
        }

        /// <summary>
        /// CultureInfo.CurrentCulture is per thread, so this and the format properties below
        /// reflect whatever the CurrentLanguage setter last applied to the calling thread.
        /// </summary>
        public static CultureInfo CurrentCulture => CultureInfo.CurrentCulture;

        public static string CurrentDateFormat => CurrentCulture.DateTimeFormat.ShortDatePattern;

        /// <summary>
        /// With en-US this gives "M/d/yyyy" + " " + "h:mm tt", i.e. "M/d/yyyy h:mm tt".
        /// </summary>
        public static string CurrentDateTimeFormat => CurrentCulture.DateTimeFormat.ShortDatePattern + " " + CurrentCulture.DateTimeFormat.ShortTimePattern;

        public static string CurrentLanguage
        {
            // The getter always reads the saved option, even when the thread culture was set by a
            // call made before the UI service was initialized.
            get { return OptionManager.Options.CurrentLanguage; }
            set
            {
                // Before the UI service is initialized the value is applied to the thread but not
                // written back to the options, so startup code can set the language from the
                // options without rewriting them.
                if (UIService.Initialized)
                {
                    OptionManager.Options.CurrentLanguage = value;
                }

                var culture = CreateCultureInfo(value);

                // Only the first culture ever applied is kept; later language changes leave
                // InitialCultureInfo as it was.
                if (InitialCultureInfo == null)
                {
                    InitialCultureInfo = culture;
                }

                // CurrentCulture drives number and date formatting and CurrentUICulture drives
                // resource lookup; both are set, and only for the calling thread.
                Thread.CurrentThread.CurrentCulture = culture;
                Thread.CurrentThread.CurrentUICulture = culture;

                // Before the UI exists there is nothing to refresh, so descriptor notification is
                // skipped.
                if (!UIService.Initialized)
                {
                    return;
                }

                var descriptors = ConnectionTypeManager.Descriptors;

                // Each connection type descriptor gets CultureChanged once, after the thread
                // culture has already switched, so descriptors that reload text see the new
                // language.
                for (var i = 0; i < descriptors.Length; i++)
                {
                    descriptors[i].CultureChanged();
                }
            }
        }

        public static string CurrentTimeFormat => CurrentCulture.DateTimeFormat.ShortTimePattern;

        public static CultureInfo InitialCultureInfo
        {
            // Storage lives in LocalizationHelper, so this property and that helper always share
            // the same value.
            get { return LocalizationHelper.InitialCultureInfo; }
            set { LocalizationHelper.InitialCultureInfo = value; }
        }

        /// <summary>
        /// Returns the live list, not a copy; callers that add, remove or reorder entries change
        /// what every other caller sees.
        /// </summary>
        public static List<LanguageInfo> LanguageInfos => PrivateLanguageInfos;

        public static CultureInfo OriginalCultureInfo => TrueInitialCultureInfo;

        public static LocalizationSource Source => PrivateSource;

        /// <summary>
        /// Culture creation, including any handling of unknown names, is delegated to
        /// LocalizationHelper.
        /// </summary>
        public static CultureInfo CreateCultureInfo(string language)
        {
            CultureInfo cultureInfo = LocalizationHelper.CreateCultureInfo(language);
            return cultureInfo;
        }

        /// <summary>
        /// Only values above 1 get the plural label; 0, 1 and negative numbers use the singular
        /// one. For example 5 yields "5 " + plural label, and 0 yields "0 " + singular label.
        /// </summary>
        public static string GetEntryCountLabel(int length)
        {
            var text = length > 1 ? UIResources.lblEntriesCountLabel : UIResources.lblEntryCountLabel;
            return length + " " + text;
        }

        /// <summary>
        /// When some entries are filtered out the "X of Y" form is used, always with the plural
        /// label. For example count 3 and total 10 formats lblXofYZ with (3, 10, plural label),
        /// while count 10 and total 10 falls back to "10 " + plural label.
        /// </summary>
        public static string GetEntryCountLabel(int count, int total)
        {
            if (count == total)
            {
                return GetEntryCountLabel(count);
            }

            return string.Format(UIResources.lblXofYZ, count, total, UIResources.lblEntriesCountLabel);
        }

        /// <summary>
        /// Builds the key "&lt;TypeName&gt;_&lt;Value&gt;" with dots in the value name turned into
        /// underscores. For an enum Color with value Red the key is "Color_Red"; if no translation
        /// exists the result is "Red".
        /// </summary>
        public static string GetEnumText<T>(T enumValue)
        {
            var enumType = typeof(T).Name;
            var enumName = enumValue.ToString().Replace(".", "_");
            string text;
            // An empty translation is treated like a missing one, so an empty resource entry never
            // hides the enum name.
            text = Source.GetTranslationWithNull(string.Format("{0}_{1}", enumType, enumName));

            if (!string.IsNullOrEmpty(text))
            {
                return text;
            }

            // For a nullable enum, typeof(T).Name is "Nullable`1", so the first key cannot match;
            // the lookup is retried with the underlying enum's name, e.g. "Color_Red" for Color?.
            if (Nullable.GetUnderlyingType(typeof(T)) != null)
            {
                enumType = Nullable.GetUnderlyingType(typeof(T))?.Name;
                text = Source.GetTranslationWithNull(string.Format("{0}_{1}", enumType, enumName));

                if (!string.IsNullOrEmpty(text))
                {
                    return text;
                }
            }

            return enumValue.ToString();
        }

        /// <summary>
        /// Falls back to the key itself when there is no translation or the translation is empty,
        /// so the UI shows the raw name rather than a blank; with allowNull the caller gets null
        /// instead and can try another key.
        /// </summary>
        public static string GetUIText(string name, bool allowNull = false)
        {
            var text = Source.GetTranslationWithNull(name);

            if (string.IsNullOrEmpty(text))
            {
                if (allowNull)
                {
                    return null;
                }

                text = name;
            }

            return text;
        }

        /// <summary>
        /// Tries three sources in order. For "btnSave" it looks up "btnSave_ToolTip", then
        /// "lblSave" (the first three characters replaced by "lbl"), and finally returns "btnSave"
        /// unchanged.
        /// </summary>
        public static string GetUIToolTip(string name)
        {
            var text = GetUIText(name + "_ToolTip", true);

            if (string.IsNullOrEmpty(text))
            {
                text = GetUIText(RemoveSuffix(name), true);

                if (string.IsNullOrEmpty(text))
                {
                    return name;
                }
            }

            return text;
        }

        public static string GetYesNo(bool value)
        {
            return value ? UIResources.lblYes : UIResources.lblNo;
        }

        /// <summary>
        /// Makes this class's source the process-wide default and registers the UI, message and
        /// business resource managers on it; lookups through Source before this call only find what
        /// is already registered.
        /// </summary>
        public static void Initialize()
        {
            LocalizationSource.Default = Source;

            // Copies the development-machine flag into LocalizationSource, which gates
            // developer-only reporting such as ShowAndroidTranslationErrors.
            LocalizationSource.IsDevelopmentComputer = SystemManager.IsDevelopmentComputer;

            Source.RegisterResourceManager(UIResources.ResourceManager);
            Source.RegisterResourceManager(MsgResources.ResourceManager);
            Source.RegisterResourceManager(BusinessResources.ResourceManager);
            Source.RegisterResourceManager(UIResources.ResourceManager);
            Source.RegisterResourceManager(MsgResources.ResourceManager);
            Source.RegisterResourceManager(BusinessResources.ResourceManager);
        }

        /// <summary>
        /// A missing wrapper or a wrapper without a control counts as excluded, so callers never
        /// translate null. A control also opts out when its Tag equals "Fr_NoTranslate" ignoring
        /// case.
        /// </summary>
        public static bool IsExcluded(IControlWrapper control)
        {
            if (control == null || control.Control == null)
            {
                return true;
            }

            if (StringUtils.AreCaseInsensitiveEquals(control.Tag, "Fr_NoTranslate"))
            {
                return true;
            }

            return false;
        }

        public static bool IsTranslateControl(IControlWrapper control)
        {
            // Short-circuit evaluation means the source is only asked about controls that passed
            // the exclusion check, and therefore never sees a null control.
            return IsExcluded(control) == false && PrivateSource.IsCanTranslateControl(control);
        }

        public static string TranslateEnum<T>(T enumValue)
        {
            return GetEnumText(enumValue);
        }

        /// <summary>
        /// Replaces the first three characters with "lbl", e.g. "txtName" becomes "lblName". A name
        /// shorter than three characters makes Substring throw ArgumentOutOfRangeException, and a
        /// name of exactly three characters gives "lbl".
        /// </summary>
        private static string RemoveSuffix(string name)
        {
            return "lbl" + name.Substring(3);
        }

        /// <summary>
        /// Treats each direct subfolder of the application directory as a language if it holds a
        /// satellite assembly with a non-empty file version. The folder name is used as the culture
        /// name. A failure inside one folder is logged at debug level and the scan moves on, but an
        /// exception from GetDirectories itself is not caught and escapes the static constructor.
        /// </summary>
        private static void FillLanguages()
        {
            // Timing helper; the null-conditional Dispose in the finally block tolerates Create
            // returning null.
            var stopwatch = DebugStopwatchManager.Create("LocalizationManager.FillLanguages", true);

            try
            {
                var directories = System.IO.Directory.GetDirectories(FileManager.ApplicationDirectory);

                for (var i = 0; i < directories.Length; i++)
                {
                    var directory = directories[i];

                    try
                    {
                        if (string.IsNullOrEmpty(directory))
                        {
                            continue;
                        }

#pragma warning disable S1075 // URIs should not be hardcoded
                        // The Windows Forms satellite is checked first; the application's own
                        // satellite, named after ApplicationNameNoSpace, is only tried when it is
                        // absent.
                        var file = System.IO.Path.Combine(directory, "System.Windows.Forms.resources.dll");
#pragma warning restore S1075 // URIs should not be hardcoded

                        if (System.IO.File.Exists(file) == false)
                        {
                            file = System.IO.Path.Combine(directory, ApplicationManager.Descriptor.ApplicationNameNoSpace + ".resources.dll");

                            if (System.IO.File.Exists(file) == false)
                            {
                                continue;
                            }
                        }

                        // A satellite without a readable file version is skipped, since the
                        // version is what LanguageInfo records.
                        var version = FileUtils.GetFileVersion(file);

                        if (string.IsNullOrEmpty(version))
                        {
                            continue;
                        }

                        // GetFileName on a directory path returns its last segment, e.g.
                        // "...\fr-FR" gives "fr-FR".
                        var cultureName = System.IO.Path.GetFileName(directory);

                        if (string.IsNullOrEmpty(cultureName) == false)
                        {
                            // A folder name that is not a valid culture fails here, lands in the
                            // catch below, and that folder is left out of the list.
                            var culture = CreateCultureInfo(cultureName);
                            // EnglishName becomes the display text and sort key, e.g. "French
                            // (France)" for fr-FR.
                            LanguageInfos.Add(new LanguageInfo(culture.EnglishName, cultureName, version));
                        }
                    }
                    catch (Exception ex)
                    {
                        LogManager.LogDebug(ex);
                    }
                }
            }
            finally
            {
                stopwatch?.Dispose();
            }
        }

        /// <summary>
        /// Every property has the same shape: in DirectMode it returns the strongly typed resource
        /// from UIResources, MsgResources or BusinessResources; otherwise it asks the source for
        /// the same string by key. DirectMode starts as true, so the source path is only taken
        /// after a caller sets it to false.
        /// </summary>
        public static class Resources
        {
            private static string GetString(string name)
            {
                // Uses GetTranslation rather than GetTranslationWithNull, so what comes back for a
                // missing key depends on LocalizationSource.
                return LocalizationManager.Source.GetTranslation(name);
            }

            public static bool DirectMode { get; set; }

            static Resources()
            {
                Resources.DirectMode = true;
            }

            /// <summary>
            /// The key string passed in source mode matches the property name, as in most of the
            /// properties below.
            /// </summary>
            public static string NewVersionAvailableGetInformation
            {
                get
                {
                    if (!Resources.DirectMode)
                    {
                        return Resources.GetString("NewVersionAvailableGetInformation");
                    }
                    return MsgResources.NewVersionAvailableGetInformation;
                }
            }

            public static string lblDownloadingXKbOfYKb
            {
                get
                {
                    if (!Resources.DirectMode)
                    {
                        return Resources.GetString("lblDownloadingXKbOfYKb");
                    }
                    return UIResources.lblDownloadingXKbOfYKb;
                }
            }

            public static string UnableToFindTheDownloadedSetup
            {
                get
                {
                    if (!Resources.DirectMode)
                    {
                        return Resources.GetString("UnableToFindTheDownloadedSetup");
                    }
                    return MsgResources.UnableToFindTheDownloadedSetup;
                }
            }

            public static string UnableToFindThePath
            {
                get
                {
                    if (!Resources.DirectMode)
                    {
                        return Resources.GetString("UnableToFindThePath");
                    }
                    return MsgResources.UnableToFindThePath;
                }
            }

            public static string UnableToUpdateOtherInstanceRunning
            {
                get
                {
                    if (!Resources.DirectMode)
                    {
                        return Resources.GetString("UnableToUpdateOtherInstanceRunning");
                    }
                    return MsgResources.UnableToUpdateOtherInstanceRunning;
                }
            }

            public static string NewVersionAvailable
            {
                get
                {
                    if (!Resources.DirectMode)
                    {
                        return Resources.GetString("NewVersionAvailable");
                    }
                    return MsgResources.NewVersionAvailable;
                }
            }

            public static string VersionIsUpToDate
            {
                get
                {
                    if (!Resources.DirectMode)
                    {
                        return Resources.GetString("VersionIsUpToDate");
                    }
                    return MsgResources.VersionIsUpToDate;
                }
            }

            public static string VersionIsUpToDateMoreDownload
            {
                get
                {
                    if (!Resources.DirectMode)
                    {
                        return Resources.GetString("VersionIsUpToDateMoreDownload");
                    }
                    return MsgResources.VersionIsUpToDateMoreDownload;
                }
            }

            public static string CiscoVPNInstallationPathLabel
            {
                get
                {
                    if (!Resources.DirectMode)
                    {
                        return Resources.GetString("CiscoVPNInstallationPathLabel");
                    }
                    return BusinessResources.CiscoVPNInstallationPathLabel;
                }
            }

            public static string CitrixInstallationPathApplicationName
            {
                get
                {
                    if (!Resources.DirectMode)
                    {
                        return Resources.GetString("CitrixInstallationPathApplicationName");
                    }
                    return BusinessResources.CitrixInstallationPathApplicationName;
                }
            }

            public static string CitrixInstallationPathLabel
            {
                get
                {
                    if (!Resources.DirectMode)
                    {
                        return Resources.GetString("CitrixInstallationPathLabel");
                    }
                    return BusinessResources.CitrixInstallationPathLabel;
                }
            }

            public static string ClosingCiscoVPNConnection
            {
                get
                {
                    if (!Resources.DirectMode)
                    {
                        return Resources.GetString("ClosingCiscoVPNConnection");
                    }
                    return MsgResources.ClosingCiscoVPNConnection;
                }
            }

            public static string ClosingSonicWallVPNConnection
            {
                get
                {
                    if (!Resources.DirectMode)
                    {
                        return Resources.GetString("ClosingSonicWallVPNConnection");
                    }
                    return MsgResources.ClosingSonicWallVPNConnection;
                }
            }

            public static string ClosingVPNConnection
            {
                get
                {
                    if (!Resources.DirectMode)
                    {
                        return Resources.GetString("ClosingVPNConnection");
                    }
                    return MsgResources.ClosingVPNConnection;
                }
            }

            public static string DoYouWantToQuit
            {
                get
                {
                    if (!Resources.DirectMode)
                    {
                        return Resources.GetString("DoYouWantToQuit");
                    }
                    return MsgResources.DoYouWantToQuit;
                }
            }

            /// <summary>
            /// Here the source key is the property name while the direct path reads
            /// MsgResources.UnableToFindTheApplication, so the two modes look up under different
            /// names.
            /// </summary>
            public static string FreInstallationPath_UnableToFindTheApplication
            {
                get
                {
                    if (!Resources.DirectMode)
                    {
                        return Resources.GetString("FreInstallationPath_UnableToFindTheApplication");
                    }
                    return MsgResources.UnableToFindTheApplication;
                }
            }

            /// <summary>
            /// Same split as above: the key
            /// "FreInstallationPath_UnableToFindTheApplicationWithDefault" in source mode,
            /// MsgResources.UnableToFindTheApplicationWithDefault in direct mode.
            /// </summary>
            public static string FreInstallationPath_UnableToFindTheApplicationWithDefault
            {
                get
                {
                    if (!Resources.DirectMode)
                    {
                        return Resources.GetString("FreInstallationPath_UnableToFindTheApplicationWithDefault");
                    }
                    return MsgResources.UnableToFindTheApplicationWithDefault;
                }
            }

            /// <summary>
            /// The three drive-selection strings come from UIResources in direct mode, not
            /// MsgResources or BusinessResources.
            /// </summary>
            public static string FrmSelectRDPDrives_DevicesThatIPlugInLater
            {
                get
                {
                    if (!Resources.DirectMode)
                    {
                        return Resources.GetString("FrmSelectRDPDrives_DevicesThatIPlugInLater");
                    }
                    return UIResources.FrmSelectRDPDrives_DevicesThatIPlugInLater;
                }
            }

            public static string FrmSelectRDPDrives_DiskDrives
            {
                get
                {
                    if (!Resources.DirectMode)
                    {
                        return Resources.GetString("FrmSelectRDPDrives_DiskDrives");
                    }
                    return UIResources.FrmSelectRDPDrives_DiskDrives;
                }
            }

            public static string FrmSelectRDPDrives_PlugAndPlayDevices
            {
                get
                {
                    if (!Resources.DirectMode)
                    {
                        return Resources.GetString("FrmSelectRDPDrives_PlugAndPlayDevices");
                    }
                    return UIResources.FrmSelectRDPDrives_PlugAndPlayDevices;
                }
            }

            public static string HpRGSInstallationPathLabel
            {
                get
                {
                    if (!Resources.DirectMode)
                    {
                        return Resources.GetString("HpRGSInstallationPathLabel");
                    }
                    return BusinessResources.HpRGSInstallationPathLabel;
                }
            }

            public static string InstallationPathApplicationsGroup
            {
                get
                {
                    if (!Resources.DirectMode)
                    {
                        return Resources.GetString("InstallationPathApplicationsGroup");
                    }
                    return BusinessResources.InstallationPathApplicationsGroup;
                }
            }

            public static string MstscInstallationPathLabel
            {
                get
                {
                    if (!Resources.DirectMode)
                    {
                        return Resources.GetString("MstscInstallationPathLabel");
                    }
                    return BusinessResources.MstscInstallationPathLabel;
                }
            }

            public static string OpeningCiscoVPNConnection
            {
                get
                {
                    if (!Resources.DirectMode)
                    {
                        return Resources.GetString("OpeningCiscoVPNConnection");
                    }
                    return MsgResources.OpeningCiscoVPNConnection;
                }
            }

            public static string OpeningSonicWallVPNConnection
            {
                get
                {
                    if (!Resources.DirectMode)
                    {
                        return Resources.GetString("OpeningSonicWallVPNConnection");
                    }
                    return MsgResources.OpeningSonicWallVPNConnection;
                }
            }

            public static string OpeningVPNConnection
            {
                get
                {
                    if (!Resources.DirectMode)
                    {
                        return Resources.GetString("OpeningVPNConnection");
                    }
                    return MsgResources.OpeningVPNConnection;
                }
            }

            public static string PingForVPN
            {
                get
                {
                    if (!Resources.DirectMode)
                    {
                        return Resources.GetString("PingForVPN");
                    }
                    return MsgResources.PingForVPN;
                }
            }

            public static string RealVNCInstallationPathLabel
            {
                get
                {
                    if (!Resources.DirectMode)
                    {
                        return Resources.GetString("RealVNCInstallationPathLabel");
                    }
                    return BusinessResources.RealVNCInstallationPathLabel;
                }
            }

            public static string RealVNCPlusInstallationPathLabel
            {
                get
                {
                    if (!Resources.DirectMode)
                    {
                        return Resources.GetString("RealVNCPlusInstallationPathLabel");
                    }
                    return BusinessResources.RealVNCPlusInstallationPathLabel;
                }
            }

            public static string SonicWallVPNInstallationPathLabel
            {
                get
                {
                    if (!Resources.DirectMode)
                    {
                        return Resources.GetString("SonicWallVPNInstallationPathLabel");
                    }
                    return BusinessResources.SonicWallVPNInstallationPathLabel;
                }
            }

            public static string TightVNCInstallationPathLabel
            {
                get
                {
                    if (!Resources.DirectMode)
                    {
                        return Resources.GetString("TightVNCInstallationPathLabel");
                    }
                    return BusinessResources.TightVNCInstallationPathLabel;
                }
            }

            public static string UltraVNCInstallationPathLabel
            {
                get
                {
                    if (!Resources.DirectMode)
                    {
                        return Resources.GetString("UltraVNCInstallationPathLabel");
                    }
                    return BusinessResources.UltraVNCInstallationPathLabel;
                }
            }

            public static string UnableToConnectCiscoVPN
            {
                get
                {
                    if (!Resources.DirectMode)
                    {
                        return Resources.GetString("UnableToConnectCiscoVPN");
                    }
                    return MsgResources.UnableToConnectCiscoVPN;
                }
            }

            public static string UnableToConnectCiscoVPNProfileNotSpecified
            {
                get
                {
                    if (!Resources.DirectMode)
                    {
                        return Resources.GetString("UnableToConnectCiscoVPNProfileNotSpecified");
                    }
                    return MsgResources.UnableToConnectCiscoVPNProfileNotSpecified;
                }
            }

            public static string UnableToConnectCiscoVPNWithArguments
            {
                get
                {
                    if (!Resources.DirectMode)
                    {
                        return Resources.GetString("UnableToConnectCiscoVPNWithArguments");
                    }
                    return MsgResources.UnableToConnectCiscoVPNWithArguments;
                }
            }

            public static string UnableToConnectSonicWallVPN
            {
                get
                {
                    if (!Resources.DirectMode)
                    {
                        return Resources.GetString("UnableToConnectSonicWallVPN");
                    }
                    return MsgResources.UnableToConnectSonicWallVPN;
                }
            }

            public static string UnableToConnectSonicWallVPNMissingProfileParameter
            {
                get
                {
                    if (!Resources.DirectMode)
                    {
                        return Resources.GetString("UnableToConnectSonicWallVPNMissingProfileParameter");
                    }
                    return MsgResources.UnableToConnectSonicWallVPNMissingProfileParameter;
                }
            }

            public static string UnableToConnectVPNWithParameter
            {
                get
                {
                    if (!Resources.DirectMode)
                    {
                        return Resources.GetString("UnableToConnectVPNWithParameter");
                    }
                    return MsgResources.UnableToConnectVPNWithParameter;
                }
            }

            public static string UnableToDisconnectCiscoVPN
            {
                get
                {
                    if (!Resources.DirectMode)
                    {
                        return Resources.GetString("UnableToDisconnectCiscoVPN");
                    }
                    return MsgResources.UnableToDisconnectCiscoVPN;
                }
            }

            public static string UnableToDisconnectSonicWallVPN
            {
                get
                {
                    if (!Resources.DirectMode)
                    {
                        return Resources.GetString("UnableToDisconnectSonicWallVPN");
                    }
                    return MsgResources.UnableToDisconnectSonicWallVPN;
                }
            }

            public static string UnableToDisconnectVPNWithRasdial
            {
                get
                {
                    if (!Resources.DirectMode)
                    {
                        return Resources.GetString("UnableToDisconnectVPNWithRasdial");
                    }
                    return MsgResources.UnableToDisconnectVPNWithRasdial;
                }
            }

            public static string UnableToOpenCommunicationSessionContinue
            {
                get
                {
                    if (!Resources.DirectMode)
                    {
                        return Resources.GetString("UnableToOpenCommunicationSessionContinue");
                    }
                    return MsgResources.UnableToOpenCommunicationSessionContinue;
                }
            }

            public static string UnableToOpenVPNContinue
            {
                get
                {
                    if (!Resources.DirectMode)
                    {
                        return Resources.GetString("UnableToOpenVPNContinue");
                    }
                    return MsgResources.UnableToOpenVPNContinue;
                }
            }

            /// <summary>
            /// The remaining "lbl" strings also come from UIResources; their keys keep the
            /// lower-case prefix exactly as written.
            /// </summary>
            public static string lblApplicationIsReady
            {
                get
                {
                    if (!Resources.DirectMode)
                    {
                        return Resources.GetString("lblApplicationIsReady");
                    }
                    return UIResources.lblApplicationIsReady;
                }
            }

            public static string lblPleaseDontSpecifyExecutableName
            {
                get
                {
                    if (!Resources.DirectMode)
                    {
                        return Resources.GetString("lblPleaseDontSpecifyExecutableName");
                    }
                    return UIResources.lblPleaseDontSpecifyExecutableName;
                }
            }

            public static string lblUnableToFindApplication
            {
                get
                {
                    if (!Resources.DirectMode)
                    {
                        return Resources.GetString("lblUnableToFindApplication");
                    }
                    return UIResources.lblUnableToFindApplication;
                }
            }

            public static string lblUnableToFindApplicationWithDefaultConfiguration
            {
                get
                {
                    if (!Resources.DirectMode)
                    {
                        return Resources.GetString("lblUnableToFindApplicationWithDefaultConfiguration");
                    }
                    return UIResources.lblUnableToFindApplicationWithDefaultConfiguration;
                }
            }
        }


        public class ApplicationLocalizationSource : LocalizationSource
        {
            /// <summary>
            /// Runs only on a development computer with a non-empty array. It removes duplicates,
            /// replaces each control name by its fallback code when one exists, and logs a silent
            /// error holding one Visual Basic constant line per item. Items whose name differs from
            /// their default text come first; items whose name equals it follow under a
            /// "--[Default]" header. For example ControlName "lblTitle", ControlType "Label" and a
            /// null Parent give: Public Const lblTitle As String = "Label|&lt;NULL&gt;".
            /// </summary>
            public static void ShowAndroidTranslationErrors(AndroidTranslationErrorItem[] translationErrorItems)
            {
                var sb = new StringBuilder();
                var newLineWritten = false;

                if (LocalizationSource.IsDevelopmentComputer && translationErrorItems.IsNullOrEmpty() == false)
                {
                    // Distinct runs before names are rewritten, so which items count as duplicates
                    // depends on the item type's equality and on the original names.
                    translationErrorItems = translationErrorItems.Distinct().ToArray();

                    // Rewrites ControlName on the items themselves, so the caller's objects are
                    // changed too unless Distinct produced new ones.
                    translationErrorItems.ForEach(item =>
                    {
                        var fallbackCode = LocalizationSource.GetFallbackCode(item.ControlName);

                        if (!string.IsNullOrEmpty(fallbackCode))
                        {
                            item.ControlName = fallbackCode;
                        }
                    });

                    for (var i = 0; i < translationErrorItems.Length; i++)
                    {
                        var item = translationErrorItems[i];

                        // First pass: only items whose (possibly rewritten) name differs from the
                        // default text.
                        if (item.ControlName != item.DefaultText)
                        {
                            var text = string.Format(@"Public Const {0} As String = ""{1}|{2}""", item.ControlName, item.ControlType, item.Parent ?? "<NULL>");

                            sb.AppendLine(text);
                        }
                    }

                    newLineWritten = false;

                    for (var i = 0; i < translationErrorItems.Length; i++)
                    {
                        var item = translationErrorItems[i];
                        if (item.ControlName == item.DefaultText)
                        {
                            var text = string.Format(@"Public Const {0} As String = ""{1}|{2}""", item.ControlName, item.ControlType, item.Parent ?? "<NULL>");

                            // The header is written once, just before the first default item; when
                            // there are none, no header appears.
                            if (!newLineWritten)
                            {
                                sb.AppendLine(@"--[Default]");
                                newLineWritten = true;
                            }

                            sb.AppendLine(text);
                        }
                    }

                    LogService.LogSilentError(sb.ToString());
                }
            }

            /// <summary>
            /// A null code returns null at once. Codes starting with "[cn]" or "[exe]" are returned
            /// as literal text after the prefix is removed and are never looked up. Every other
            /// code goes to the base lookup.
            /// </summary>
            public override string GetTranslationWithNull(string code, CultureInfo cultureInfo)
            {
                if (code == null)
                {
                    return null;
                }

                if (code.StartsWith("[cn]"))
                {
                    return TrimBusinessPrefix(code, "[cn]");
                }

                if (code.StartsWith("[exe]"))
                {
                    return TrimBusinessPrefix(code, "[exe]");
                }

                return base.GetTranslationWithNull(code, cultureInfo);
            }

            public bool IsCanTranslateControl(IControlWrapper control)
            {
                // Exposes the protected CanTranslateControl check so the static IsTranslateControl
                // can call it.
                return CanTranslateControl(control);
            }

            /// <summary>
            /// Removes the prefix and surrounding whitespace, then doubles every double quote, puts
            /// a backslash before every question mark, and collapses "[[" to "[". For example the
            /// code [cn] My "PC"? becomes My ""PC""\?, and [exe] a[[b becomes a[b.
            /// </summary>
            private string TrimBusinessPrefix(string code, string type)
            {
                code = StringUtils.TrimStart(code, type).Trim();

                code = code.Replace("\"", "\"\"");
                code = code.Replace("?", "\\?");
                code = code.Replace("[[", "[");

                return code;
            }
        }

        /// <summary>
        /// Describes one selectable language; the private setters mean values are fixed at
        /// construction.
        /// </summary>
        public class LanguageInfo
        {
            public LanguageInfo(string text, string cultureName, string version)
            {
                Text = text;
                CultureName = cultureName;
                Version = version;
            }

            public string CultureName { get; private set; }

            public string Text { get; private set; }

            public string Version { get; private set; }

            /// <summary>
            /// Looks up "Language_" plus the culture name, with dots turned into underscores,
            /// directly in the business resources under the current UI culture; "fr-FR" looks up
            /// "Language_fr-FR". When there is no entry it returns Text, and on a development
            /// computer it first writes "key = Text" to the console so missing entries can be
            /// added.
            /// </summary>
            public override string ToString()
            {
                var key = "Language_" + CultureName.Replace(".", "_");
                var text = BusinessResources.ResourceManager.GetString(key);

                if (!string.IsNullOrEmpty(text))
                {
                    return text;
                }

                if (SystemManager.IsDevelopmentComputer)
                {
                    Console.WriteLine(string.Format("{0} = {1}", key, Text));
                }

                return Text;
            }
        }
    }
}

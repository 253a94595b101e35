namespace Daldevel.RemoteDesktopManager.Managers
{
    public static class Resources
    {
        public static string MsgResourceAccountLogged
        {
            get { return "Unable to log on to the Remote Desktop Manager Online account."; }
        }

        // {0}: new line, {1}: message
        public static string StringFormatEqualStrings
        {
            get { return "=============================={0}{1}"; }
        }

        // {0}: information, {1}: new line, {2}: message
        public static string StringFormatConcatMessage
        {
            get { return "{0}{1}{2}"; }
        }

        public static string StringFormatNewLine
        {
            get { return "\r\n"; }
        }

        public static string StringFormatTwoSpaces
        {
            get { return "  "; }
        }

        public static string UIDevice
        {
            get { return "Device: "; }
        }

        public static string UILabelArchitecture
        {
            get { return "Architecture: "; }
        }

        public static string UILabelCulture
        {
            get { return "Culture: "; }
        }

        public static string UILabelDataSourceType
        {
            get { return "Data source type: "; }
        }

        public static string UnknownCountryCode
        {
            get { return "Unknown"; }
        }

        public static class SensitiveData
        {
            // between a profile name and its time
            public static string MachineLearningDesktopProvider_GetDictation_____
            {
                get { return ": "; }
            }

            // after a profile time
            public static string DataContractLoadErrorInfo_unused
            {
                get { return " ms"; }
            }
        }
    }
}

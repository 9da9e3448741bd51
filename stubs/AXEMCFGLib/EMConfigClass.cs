// Stand-in for the monitoring product's configuration component (see README.md): opens the
// stand-in's XML settings file and hands out the stats and advanced settings held in it.
namespace AXEMCFGLib
{
    using System.IO;
    using System.Linq;
    using System.Xml.Linq;

    public class EMConfigClass
    {
        public const int ERR_FILE_NOT_FOUND = 30001;
        public const int ERR_NOT_OPEN = 30002;
        public const int ERR_SECTION_MISSING = 30003;
        public const int ERR_VALUE_MISSING = 30004;
        public const int ERR_FOLDER_NOT_FOUND = 30005;
        public const int ERR_UNKNOWN_PERIOD = 30006;
        public const int ERR_INVALID_DATE = 30007;
        public const int ERR_CONVERT_PDF = 30008;

        private XElement m_xSettings;

        public int LastError { get; private set; }

        /// <summary>
        /// The settings file shipped beside this assembly.
        /// </summary>
        internal static string DefaultSettingsFile
        {
            // CodeBase and not Location, which points into a shadow copy under test runners.
            get { return Path.Combine(Path.GetDirectoryName(new System.Uri(typeof(EMConfigClass).Assembly.CodeBase).LocalPath), "AxEmCfg.xml"); }
        }

        /// <summary>
        /// Loads the settings file, or sets nError to ERR_FILE_NOT_FOUND and gives null.
        /// </summary>
        internal static XElement LoadSettings(string strPath, out int nError)
        {
            if (string.IsNullOrEmpty(strPath))
                strPath = DefaultSettingsFile;
            nError = File.Exists(strPath) ? 0 : ERR_FILE_NOT_FOUND;
            return nError == 0 ? XDocument.Load(strPath).Root : null;
        }

        public void Open(string strPath)
        {
            int nError;
            m_xSettings = LoadSettings(strPath, out nError);
            LastError = nError;
        }

        public void Close()
        {
            m_xSettings = null;
            LastError = 0;
        }

        public IEMStatsSettings LoadStatsSettings()
        {
            XElement xStats = Section("StatsSettings");
            if (xStats == null)
                return null;
            string[] astrValues = new[] { "ConnectionString", "ConnectionEPassword", "GraphsLocalPath" }
                .Select(strName => (string)xStats.Element(strName)).ToArray();
            if (astrValues.Contains(null))
            {
                LastError = ERR_VALUE_MISSING;
                return null;
            }
            return new EMStatsSettings { ConnectionString = astrValues[0], ConnectionEPassword = astrValues[1], GraphsLocalPath = astrValues[2] };
        }

        /// <summary>
        /// Gives the XML of advanced-settings section nSection.
        /// </summary>
        public string LoadAdvancedSettings(int nSection)
        {
            XElement xAdvanced = Section("AdvancedSettings");
            if (xAdvanced == null)
                return "";
            XElement xSection = xAdvanced.Elements("Section").FirstOrDefault(x => (int?)x.Attribute("Number") == nSection);
            if (xSection == null)
            {
                LastError = ERR_SECTION_MISSING;
                return "";
            }
            return xSection.ToString();
        }

        public string GetErrorDescription(int nErrorCode)
        {
            switch (nErrorCode)
            {
                case 0: return "Success.";
                case ERR_FILE_NOT_FOUND: return "The settings file was not found.";
                case ERR_NOT_OPEN: return "The settings are not open.";
                case ERR_SECTION_MISSING: return "The settings section is missing.";
                case ERR_VALUE_MISSING: return "A setting is missing or invalid.";
                case ERR_FOLDER_NOT_FOUND: return "The root folder does not exist.";
                case ERR_UNKNOWN_PERIOD: return "Unknown period.";
                case ERR_INVALID_DATE: return "Invalid date.";
                case ERR_CONVERT_PDF: return "Failed to convert the picture to PDF.";
                default: return string.Format("Unknown error {0}.", nErrorCode);
            }
        }

        private XElement Section(string strName)
        {
            LastError = m_xSettings == null ? ERR_NOT_OPEN : 0;
            if (m_xSettings == null)
                return null;
            XElement xSection = m_xSettings.Element(strName);
            if (xSection == null)
                LastError = ERR_SECTION_MISSING;
            return xSection;
        }
    }
}

namespace CyroRel.Core
{
    using System.Drawing;

    /// <summary>
    /// Static wrapper around the configuration component. InitializeClass must succeed before the
    /// other members are used, because most of them call the component without checking for null.
    /// </summary>
    public static class NMAPI
    {
        /// <summary>
        /// Contains all Data Source types that can be used.
        /// </summary>
        public enum EDataConnectors
        {
            /// <summary>
            /// The OLEDB provider is used as a connector.
            /// </summary>
            OleDB = 0,
            /// <summary>
            /// The MySQL provider is used as a connector.
            /// </summary>
            MySQL = 1
        }

        static private AXEMCFGLib.EMUtilitiesClass m_objNmUtilities;
        static private int m_LastError;
        static private string m_strNMRoot;
        static private string m_strDateFormat;
        static private string m_strTimeFormat;
        static private string m_strLogPath;
        static private EDataConnectors m_eDataConnector;
        static private int nErrorCode { get; set; }
        static private AXEMCFGLib.EMConfigClass m_objNmConfig;
        static private AXEMCFGLib.IEMStatsSettings m_objNmStatsSettings;

        /// <summary>
        /// Retrieves the NetMon Utilities.
        /// </summary>
        public static AXEMCFGLib.EMUtilitiesClass NmUtilities
        {
            get { return m_objNmUtilities; }
            set { m_objNmUtilities = value; }
        }

        /// <summary>
        /// Retrieves the last error.
        /// </summary>
        public static int LastError
        {
            get { return m_LastError; }
            set { m_LastError = value; }
        }

        /// <summary>
        /// Contains the NetMon root directory.
        /// </summary>
        public static string StrNMRoot
        {
            get { return m_strNMRoot; }
            set { m_strNMRoot = value; }
        }

        /// <summary>
        /// Contains the date format.
        /// </summary>
        public static string StrDateFormat
        {
            get { return m_strDateFormat; }
            set { m_strDateFormat = value; }
        }

        /// <summary>
        /// Contains the time format.
        /// </summary>
        public static string StrTimeFormat
        {
            get { return m_strTimeFormat; }
            set { m_strTimeFormat = value; }
        }

        /// <summary>
        /// Contains the log path/file.
        /// </summary>
        public static string StrLogPath
        {
            get { return m_strLogPath; }
            set { m_strLogPath = value; }
        }

        /// <summary>
        /// Contains the data source connection type.
        /// </summary>
        public static EDataConnectors EDataConnector
        {
            get { return m_eDataConnector; }
            set { m_eDataConnector = value; }
        }

        /// <summary>
        /// Contains the local graphs path.
        /// </summary>
        public static string StrGraphPath
        {
            // Replaces the root placeholder and always adds a trailing backslash, for example
            // "<NETMONROOT>\Graphs" becomes "C:\Root\Graphs\" for a root of C:\Root.
            get { return m_objNmStatsSettings.GraphsLocalPath.Replace("<NETMONROOT>", m_strNMRoot) + "\\"; }
        }

        public static AXEMCFGLib.EMConfigClass ObjNmConfig { get { return m_objNmConfig; } }
        public static AXEMCFGLib.IEMStatsSettings ObjNmStatsSettings { get { return m_objNmStatsSettings; } set { m_objNmStatsSettings = value; } }
        public static string StrGraphExtention { get { return ".xml"; } }

        /// <summary>
        /// Initialize the NMAPI class and load vital graphing information.
        /// </summary>
        public static int InitializeClass()
        {
            try
            {
                m_objNmUtilities = new AXEMCFGLib.EMUtilitiesClass();
            }
            catch
            {
                return GraphErrors.NMAPI_CREATEUTILITIESCLASSFAILED;
            }

            // The Logger is normally initialized by this point, but if logging is still off the
            // call does nothing.
            Logger.WriteLine(".. NMAPI::Initialize");

            // Retrieve NetMon Date/Time Format.
            m_strDateFormat = m_objNmUtilities.GetDateFormat();
            m_strTimeFormat = m_objNmUtilities.GetTimeFormat();
            if (m_objNmUtilities.LastError != 0) { return m_objNmUtilities.LastError; }

            Logger.WriteLine(string.Format("m_strDateFormat: {0}", m_strDateFormat));
            Logger.WriteLine(string.Format("m_strTimeFormat: {0}", m_strTimeFormat));

            m_objNmConfig = new AXEMCFGLib.EMConfigClass();
            Logger.WriteLine(string.Format("m_objNmConfig, Result: {0}", m_objNmConfig.LastError));
            if (m_objNmConfig.LastError != 0)
            {
                Logger.WriteLine(string.Format("<< NMAPI::Initialize failed, result:{0}", m_objNmConfig.LastError));
                return m_objNmConfig.LastError;
            }

            // The config store must be open for LoadStatsSettings. Every early return after this
            // point except the failed Open leaves it open, because only the stats failure calls
            // Close.
            m_objNmConfig.Open("");
            Logger.WriteLine(string.Format("m_objNmConfig.Open, result: {0}", m_objNmConfig.LastError));
            if (m_objNmConfig.LastError != 0)
            {
                Logger.WriteLine(string.Format("<< NMAPI::Initialize failed, result:{0}", m_objNmConfig.LastError));
                return m_objNmConfig.LastError;
            }

            m_objNmStatsSettings = (AXEMCFGLib.IEMStatsSettings)m_objNmConfig.LoadStatsSettings();
            Logger.WriteLine(string.Format("m_objNmConfig.LoadStatsSettings, result: {0}", m_objNmConfig.LastError));
            if (m_objNmConfig.LastError != 0)
            {
                // Closes the store before returning the error, so that a failed load does not
                // leave it open.
                m_objNmConfig.Close();
                Logger.WriteLine(string.Format("<< NMAPI::Initialize failed, result:{0}", m_objNmConfig.LastError));
                return m_objNmConfig.LastError;
            }

            // Load the Advanced Settings.
            m_objNmConfig.LoadAdvancedSettings(10);

            m_objNmConfig.Close();


            // Retrieve NetMon root directory.
            m_strNMRoot = m_objNmUtilities.GetNMRootDir();
            Logger.WriteLine(string.Format("m_objNmUtilities.GetNMRootDir, result: {0}", m_objNmUtilities.LastError));
            if (m_objNmUtilities.LastError != 0)
            {
                Logger.WriteLine(string.Format("<< NMAPI::Initialize, failed, result:{0}", m_objNmUtilities.LastError));
                return m_objNmUtilities.LastError;
            }

            // Convert Date format
            m_strDateFormat = m_objNmUtilities.GetDateFormat().Replace("m", "M");
            m_strTimeFormat = m_objNmUtilities.GetTimeFormat();


            Logger.WriteLine(string.Format("<< NMAPI::Initialize, result: {0}", GraphErrors.CyroRel_SUCCESS));
            return GraphErrors.CyroRel_SUCCESS;
        }

        /// <summary>
        /// Returns the component's error, or success.
        /// </summary>
        public static int GetTempFolder(ref string strFolder)
        {
            Logger.WriteLine(string.Format(">> NMAPI::GetTempFolder ()"));
            strFolder = m_objNmUtilities.GetNMTempDir();
            Logger.WriteLine(string.Format("<< NMAPI::GetTempFolder ()"));
            return m_objNmUtilities.LastError;
        }

        public static int GetReportFolder(ref string strFolder)
        {
            Logger.WriteLine(string.Format(">> NMAPI::GetReportFolder ()"));
            // Returns the root directory as the report folder.
            strFolder = m_objNmUtilities.GetNMRootDir();
            Logger.WriteLine(string.Format("<< NMAPI::GetReportFolder ()"));
            return m_objNmUtilities.LastError;
        }

        /// <summary>
        /// Retrieved the Icon that sould be used for graph-alerts.
        /// -1 = none, 0 = exclamation, 1 = hand, 2 = question, 3 = cross, 4 = information
        /// </summary>
        public static int GetGraphMsgIcon()
        {
            int nIconID = 0;
            Logger.WriteLine(">> NMAPI::GetGraphMsgIcon ()");
            if (m_objNmUtilities != null)
                nIconID = m_objNmUtilities.GetGraphMsgIcon();
            Logger.WriteLine("<< NMAPI::GetGraphMsgIcon ()");
            return nIconID;
        }

        /// <summary>
        /// Retrieves the Text that should be used for graph-alert messages.
        /// </summary>
        public static string GetGraphMsgLine()
        {
            string strAlertText = "";
            // The trace lines use the GetGraphMsgIcon label.
            Logger.WriteLine(">> NMAPI::GetGraphMsgIcon ()");
            if (m_objNmUtilities != null)
                strAlertText = m_objNmUtilities.GetGraphMsgLine();
            Logger.WriteLine("<< NMAPI::GetGraphMsgIcon ()");
            return strAlertText;
        }

        /// <summary>
        /// GetWebCfgExe
        /// </summary>
        public static string GetWebCfgExe()
        {
            string strWebCfgExe = "";
            Logger.WriteLine(">> NMAPI::GetWebCfgExe ()");
            if (m_objNmUtilities != null)
                strWebCfgExe = m_objNmUtilities.GetWebConfigExe();
            Logger.WriteLine("<< NMAPI::GetWebCfgExe ()");
            return strWebCfgExe;
        }

        /// <summary>
        /// GetWebAccessUrl
        /// </summary>
        public static string GetWebAccessUrl()
        {
            string strWebUrl = "";
            Logger.WriteLine(">> NMAPI::GetWebAccessUrl ()");

            // Reopens the config store for every call, and closes it only when the open succeeded.
            // This throws if InitializeClass never created the config object.
            m_objNmConfig.Open("");
            if (m_objNmConfig.LastError == GraphErrors.CyroRel_SUCCESS)
            {
                string strXmlChartSettings = m_objNmConfig.LoadAdvancedSettings(10);
                if (m_objNmUtilities != null) { strWebUrl = m_objNmUtilities.GetWebAccessUrl(strXmlChartSettings); }
                m_objNmConfig.Close();
            }

            Logger.WriteLine("<< NMAPI::GetWebAccessUrl ()");
            return strWebUrl;
        }

        /// <summary>
        /// Retrieves the Decimal Format, can be used for label formatting.
        /// </summary>
        public static string GetDecimalFormat()
        {
            string strDecimalFormat = "";
            Logger.WriteLine(">> NMAPI::GetDecimalFormat ()");
            if (m_objNmUtilities != null)
                strDecimalFormat = m_objNmUtilities.GetDecimalFormat();
            Logger.WriteLine("<< NMAPI::GetDecimalFormat ()");
            return strDecimalFormat;
        }

        /// <summary>
        /// Retrieves the GrTblMsaRecordLimit from the registry.
        /// </summary>
        /// <returns>The GrTblMsaRecordLimit value from the registry.</returns>
        public static int GetGrTblMsaRecordLimit()
        {
            int nGrTblMsaRecordLimit = 0;
            Logger.WriteLine(string.Format(">> NMAPI::GetGrTblMsaRecordLimit ()"));
            // The default of 10000000 applies when the key or value is missing or not a DWORD.
            nGrTblMsaRecordLimit = (Microsoft.Win32.Registry.GetValue(@"HKEY_LOCAL_MACHINE\Software\BradeNor\Environmental Monitor\Stats", "GrTblMsaRecordLimit", null) as int?) ?? 10000000;
            Logger.WriteLine(string.Format("<< NMAPI::GetGrTblMsaRecordLimit ()"));
            return nGrTblMsaRecordLimit;
        }

        /// <summary>
        /// Retrieves the GrTblMsaRecordWarning from the registry.
        /// </summary>
        /// <returns>The GrTblMsaRecordWarning value from the registry.</returns>
        public static int GetGrTblMsaRecordWarning()
        {
            int nGrTblMsaRecordWarning = 0;
            Logger.WriteLine(string.Format(">> NMAPI::GetGrTblMsaRecordWarning ()"));
            nGrTblMsaRecordWarning = (Microsoft.Win32.Registry.GetValue(@"HKEY_LOCAL_MACHINE\Software\BradeNor\Environmental Monitor\Stats", "GrTblMsaRecordWarning", null) as int?) ?? 2000000;
            Logger.WriteLine(string.Format("<< NMAPI::GetGrTblMsaRecordWarning ()"));
            return nGrTblMsaRecordWarning;
        }

        /// <summary>
        /// Retrieves the GrTblSqlRecordLimit from the registry.
        /// </summary>
        /// <returns>The GrTblSqlRecordLimit value from the registry.</returns>
        public static int GetGrTblSqlRecordLimit()
        {
            int nGrTblSqlRecordLimit = 0;
            Logger.WriteLine(string.Format(">> NMAPI::GetGrTblSqlRecordLimit ()"));
            // The SQL defaults, 2000000000 and 1000000000, are close to int.MaxValue (2147483647),
            // so a raised limit stored in the registry could overflow if it is read into an int.
            nGrTblSqlRecordLimit = (Microsoft.Win32.Registry.GetValue(@"HKEY_LOCAL_MACHINE\Software\BradeNor\Environmental Monitor\Stats", "GrTblSqlRecordLimit", null) as int?) ?? 2000000000;
            Logger.WriteLine(string.Format("<< NMAPI::GetGrTblSqlRecordLimit ()"));
            return nGrTblSqlRecordLimit;
        }

        /// <summary>
        /// Retrieves the GrTblSqlRecordWarning from the registry.
        /// </summary>
        /// <returns>The GrTblSqlRecordWarning value from the registry.</returns>
        public static int GetGrTblSqlRecordWarning()
        {
            int nGrTblSqlRecordWarning = 0;
            Logger.WriteLine(string.Format(">> NMAPI::GetGrTblSqlRecordWarning ()"));
            nGrTblSqlRecordWarning = (Microsoft.Win32.Registry.GetValue(@"HKEY_LOCAL_MACHINE\Software\BradeNor\Environmental Monitor\Stats", "GrTblSqlRecordWarning", null) as int?) ?? 1000000000;
            Logger.WriteLine(string.Format("<< NMAPI::GetGrTblSqlRecordWarning ()"));
            return nGrTblSqlRecordWarning;
        }

        /// <summary>
        /// Convert a bitmap output file to PDF.
        /// </summary>
        /// <param name="strInput">The input file.</param>
        /// <param name="strOutput">The output file.</param>
        public static int ConvertBmp2Pdf(string strInput, string strOutput)
        {
            Logger.WriteLine(string.Format(">> NMAPI::ConvertBmp2Pdf ()"));
            // Returns the component's error, or success.
            m_objNmUtilities.ConvertPict2Pdf(strInput, strOutput);
            Logger.WriteLine(string.Format("<< NMAPI::ConvertBmp2Pdf ()"));
            return m_objNmUtilities.LastError;
        }

        /// <summary>
        /// Retrieve the Statistical Database connection string in OLEDB format.
        /// </summary>
        /// <param name="strConnString">The Database connection string in end-user format.</param>
        public static int GetConnString(ref string strConnString)
        {
            string strEncryptedToken = "";
            string strDriver = "";
            string strLogConnString = "";
            // Returns 20006 if the connection string is empty. Otherwise it returns the component
            // error from the token lookup, or success.
            int nResult = -1;

            Logger.WriteLine(string.Format(">> NMAPI::GetConnString ()"));

            strConnString = m_objNmStatsSettings.ConnectionString.Replace(@"<NETMONROOT>", m_strNMRoot);
            // The log copy is taken before the password is substituted, so the traces show the
            // placeholder and not the token.
            strLogConnString = strConnString;
            Logger.WriteLine(string.Format("strConnString:{0}", strConnString));

            if (strConnString.Length == 0)
            {
                nResult = GraphErrors.CyroRel_FAILED_LOAD_CONNECTIONSTRING;
            }
            else
            {
                strEncryptedToken = m_objNmUtilities.RpGetToken(m_objNmStatsSettings.ConnectionEPassword);
                nResult = m_objNmUtilities.LastError;

                if (nResult == GraphErrors.CyroRel_SUCCESS)
                {
                    strConnString = strConnString.Replace("<%PASSWORD%>", strEncryptedToken);

                    // A normalized copy is used only for detection. For example, "Driver={SQL
                    // Server}" becomes "driver=sqlserver".
                    strDriver = strConnString;
                    strDriver = strDriver.ToLower();
                    strDriver = strDriver.Replace("{", "");
                    strDriver = strDriver.Replace("}", "");
                    strDriver = strDriver.Replace(" ", "");

                    // Check for MS SQL
                    if (strDriver.Contains("driver=sqlserver"))
                    {
                        strConnString = "Provider=SQLOLEDB;" + strConnString;
                        // With no user name, or an empty one, Windows authentication is added
                        // unless the string already asks for it.
                        if ((strDriver.Contains("uid=") == false) || (strDriver.Contains("uid=;")))
                        {
                            if (strDriver.Contains("trusted_connection") == false)
                                strConnString = strConnString + ";Trusted_Connection=yes";
                        }
                        m_eDataConnector = EDataConnectors.OleDB;
                    }

                    // Check for MySQL
                    if (strDriver.Contains("driver=mysql"))
                    {
                        // Drops everything before the first "server" for the MySQL connector. If
                        // "server" is missing, IndexOf returns -1 and Remove throws.
                        strConnString = strConnString.Remove(0, strConnString.ToLower().IndexOf("server"));
                        // If neither driver matches, m_eDataConnector keeps its previous value,
                        // which is OleDB by default.
                        m_eDataConnector = EDataConnectors.MySQL;
                    }

                    nResult = GraphErrors.CyroRel_SUCCESS;
                }
            }

            Logger.WriteLine(string.Format("<< NMAPI::GetConnString, return:{0}, ConnString:{1}", nResult, strLogConnString));
            return nResult;
        }

        /// <summary>
        /// Retrieve the default minimum Y offset percentage.
        /// </summary>
        public static int GetYMinOffsetPct()
        {
            return m_objNmUtilities.RpGetYMinOffsetPct();
        }

        /// <summary>
        /// Retrieve the default maximum Y offset percentage.
        /// </summary>
        public static int GetYMaxOffsetPct()
        {
            return m_objNmUtilities.RpGetYMaxOffsetPct();
        }

        /// <summary>
        /// Retrieves the ARGB color of the selected check.
        /// </summary>
        /// <param name="nCheckID">Id of the selected check.</param>
        /// <returns>The color of the line in the graph.</returns>
        public static int GetCheckLineColorArgb(int nCheckID)
        {
            // The ARGB value is stored as an int; use Color.FromArgb to turn it back into a color.
            return NmUtilities.RpGetUPrefLineColor(nCheckID);
        }

        /// <summary>
        /// Sets the Selected Color of a check.
        /// </summary>
        /// <param name="nCheckID">Id of the selected check.</param>
        /// <param name="clrCheckLineColor">Color that should be the new color of the line in the graph.</param>
        public static void SetCheckLineColor(int nCheckID, Color clrCheckLineColor)
        {
            NmUtilities.RpSetUPrefLineColor(nCheckID, clrCheckLineColor.ToArgb());
        }

        #region Time Frame

        /// <summary>
        /// Time-frame selected from, if any (in seconds).
        /// </summary>
        public static int nTimeFrameFromSecs
        {
            get { return NmUtilities.RpUPrefTimeFrameFromSecs; }
            set { NmUtilities.RpUPrefTimeFrameFromSecs = value; }
        }

        /// <summary>
        /// Time-frame selected to, if any (in seconds).
        /// </summary>
        public static int nTimeFrameToSecs
        {
            get { return NmUtilities.RpUPrefTimeFrameToSecs; }
            set { NmUtilities.RpUPrefTimeFrameToSecs = value; }
        }

        /// <summary>
        /// Sets or Gets if Statistical Data is shown in period or not.
        /// </summary>
        public static bool bTimeFrameIsPeriod
        {
            get { return NmUtilities.RpUPrefTimeFrameIsPeriod; }
            set { NmUtilities.RpUPrefTimeFrameIsPeriod = value; }
        }

        /// <summary>
        /// Retrieves or sets the selected period..
        /// </summary>
        public static int nTimeFramePeriod
        {
            get { return NmUtilities.RpUPrefTimeFramePeriod; }
            set { NmUtilities.RpUPrefTimeFramePeriod = value; }
        }

        /// <summary>
        /// The selected amount of periods.
        /// </summary>
        public static int nTimeFrameNumPeriods
        {
            get { return NmUtilities.RpUPrefTimeFrameNumPeriods; }
            set { NmUtilities.RpUPrefTimeFrameNumPeriods = value; }
        }

        /// <summary>
        /// Retrieves wheter is day-selection is enabled or not.
        /// </summary>
        public static bool bSelectToday
        {
            get { return NmUtilities.RpUPrefTimeFrameSelectToday; }
            set { NmUtilities.RpUPrefTimeFrameSelectToday = value; }
        }

        #endregion

        #region Graph Calculation Methods

        /// <summary>
        /// Retrieves the from and to seconds of a selected Year, Month and Days.
        /// </summary>
        /// <param name="nYear">The selected Year.</param>
        /// <param name="nMonths">The selected Months.</param>
        /// <param name="nDays">The selected Days.</param>
        /// <param name="nFromSeconds">The found and calculated from date in seconds.</param>
        /// <param name="nToSeconds">The found and calculated to date in seconds.</param>
        public static int GetSelectFromToSeconds(int nYear, int nMonths, int nDays, ref int nFromSeconds, ref int nToSeconds)
        {
            nFromSeconds = m_objNmUtilities.RpGetSelectFromSecs(nYear, nMonths, nDays);
            nToSeconds = m_objNmUtilities.RpGetSelectToSecs(nYear, nMonths, nDays);
            // Both calls run before the error is read, so LastError shows the state after the "to"
            // call only.
            return m_objNmUtilities.LastError;
        }

        /// <summary>
        /// Retrieves the from and to seconds of a selected Period and period amount.
        /// </summary>
        /// <param name="nPeriod">The selected period.</param>
        /// <param name="nAmount">The selected amount of periods.</param>
        /// <param name="nFromSeconds">The calculated from seconds.</param>
        /// <param name="nToSeconds">The calculated to seconds.</param>
        public static int GetLastFromToSeconds(int nPeriod, int nAmount, ref int nFromSeconds, ref int nToSeconds)
        {
            nFromSeconds = m_objNmUtilities.RpGetLastFromSecs(nPeriod, nAmount);
            nToSeconds = m_objNmUtilities.RpGetLastToSecs(nPeriod, nAmount);
            return m_objNmUtilities.LastError;
        }

        /// <summary>
        /// Retrieves the 'from' and 'to' seconds of a selected period.
        /// </summary>
        /// <param name="nPeriod">The selected period.</param>
        /// <param name="nFromSeconds">The calculated from seconds.</param>
        /// <param name="nToSeconds">The calculated to Seconds.</param>
        public static int GetThisFromToSeconds(int nPeriod, ref int nFromSeconds, ref int nToSeconds)
        {
            nFromSeconds = m_objNmUtilities.RpGetThisFromSecs(nPeriod);
            nToSeconds = m_objNmUtilities.RpGetThisToSecs(nPeriod);
            return m_objNmUtilities.LastError;
        }

        #endregion

    }
}

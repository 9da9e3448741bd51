// Stand-in for the monitoring product's configuration component (see README.md): machine settings
// from the stand-in's settings file, user preferences in the registry, time ranges in Unix
// seconds on the local calendar, and picture to PDF conversion through iTextSharp.
namespace AXEMCFGLib
{
    using System;
    using System.Globalization;
    using System.IO;
    using System.Xml.Linq;
    using iTextSharp.text;
    using iTextSharp.text.pdf;
    using Microsoft.Win32;

    public class EMUtilitiesClass
    {
        private const string m_strPrefKey = @"Software\BradeNor\Environmental Monitor\Graphs";

        // The periods of CyroRel.Core.Constants.eTimeRange.
        private const int nPeriodHour = 1, nPeriodDay = 2, nPeriodWeek = 3, nPeriodMonth = 4, nPeriodQuarter = 5, nPeriodYear = 6;

        public int LastError { get; private set; }

        #region Machine settings

        public string RpGetTraceFile() { return GetMachineValue("TraceFile"); }
        public string GetDateFormat() { return GetMachineValue("DateFormat"); }
        public string GetTimeFormat() { return GetMachineValue("TimeFormat"); }
        public string GetNMTempDir() { return GetMachineValue("TempDir"); }
        public string GetGraphMsgLine() { return GetMachineValue("GraphMsgLine"); }
        public string GetWebConfigExe() { return GetMachineValue("WebConfigExe"); }
        public string GetDecimalFormat() { return GetMachineValue("DecimalFormat"); }
        public int GetGraphMsgIcon() { return GetMachineNumber("GraphMsgIcon"); }
        public int RpGetYMinOffsetPct() { return GetMachineNumber("YMinOffsetPct"); }
        public int RpGetYMaxOffsetPct() { return GetMachineNumber("YMaxOffsetPct"); }

        public string GetNMRootDir()
        {
            string strRoot = GetMachineValue("RootDir");
            if (LastError == 0 && !Directory.Exists(strRoot))
                LastError = EMConfigClass.ERR_FOLDER_NOT_FOUND;
            return strRoot;
        }

        /// <summary>
        /// Reads the web access URL out of the advanced-settings section XML.
        /// </summary>
        public string GetWebAccessUrl(string strXmlSettings)
        {
            XElement xUrl = null;
            try { xUrl = XElement.Parse(strXmlSettings).Element("WebAccess").Element("Url"); }
            catch (Exception) { }
            LastError = xUrl == null ? EMConfigClass.ERR_VALUE_MISSING : 0;
            return xUrl == null ? "" : xUrl.Value;
        }

        /// <summary>
        /// The stand-in has no encryption: the password is kept as written in the settings file.
        /// </summary>
        public string RpGetToken(string strEncryptedPassword)
        {
            LastError = 0;
            return strEncryptedPassword;
        }

        private string GetMachineValue(string strName)
        {
            int nError;
            XElement xSettings = EMConfigClass.LoadSettings("", out nError);
            XElement xValue = xSettings == null ? null : xSettings.Element("Machine").Element(strName);
            LastError = nError != 0 ? nError : xValue == null ? EMConfigClass.ERR_VALUE_MISSING : 0;
            return xValue == null ? "" : xValue.Value;
        }

        private int GetMachineNumber(string strName)
        {
            int nValue;
            if (!int.TryParse(GetMachineValue(strName), out nValue) && LastError == 0)
                LastError = EMConfigClass.ERR_VALUE_MISSING;
            return nValue;
        }

        #endregion

        #region PDF

        /// <summary>
        /// Writes a one-page PDF, the size of the picture, of a BMP, PNG or JPEG file.
        /// </summary>
        public void ConvertPict2Pdf(string strPicture, string strPdf)
        {
            LastError = 0;
            try
            {
                Image objImage = Image.GetInstance(File.ReadAllBytes(strPicture));
                objImage.SetAbsolutePosition(0, 0);
                Document objDocument = new Document(new Rectangle(objImage.Width, objImage.Height), 0, 0, 0, 0);
                using (FileStream fs = new FileStream(strPdf, FileMode.Create))
                {
                    PdfWriter.GetInstance(objDocument, fs);
                    objDocument.Open();
                    objDocument.Add(objImage);
                    objDocument.Close();
                }
            }
            catch (Exception)
            {
                LastError = EMConfigClass.ERR_CONVERT_PDF;
            }
        }

        #endregion

        #region User preferences

        public int RpGetUPrefLineColor(int nCheckID) { return GetPref("LineColor" + nCheckID, 0); }
        public void RpSetUPrefLineColor(int nCheckID, int nArgb) { SetPref("LineColor" + nCheckID, nArgb); }
        public int RpGetUPrefTooltip(int nToolTipID) { return GetPref("Tooltip" + nToolTipID, 1); }
        public void RpSetUPrefTooltip(int nToolTipID, int nValue) { SetPref("Tooltip" + nToolTipID, nValue); }

        public int RpUPrefTimeFrameFromSecs
        {
            get { return GetPref("TimeFrameFromSecs", 0); }
            set { SetPref("TimeFrameFromSecs", value); }
        }

        public int RpUPrefTimeFrameToSecs
        {
            get { return GetPref("TimeFrameToSecs", 0); }
            set { SetPref("TimeFrameToSecs", value); }
        }

        public bool RpUPrefTimeFrameIsPeriod
        {
            get { return GetPref("TimeFrameIsPeriod", 0) != 0; }
            set { SetPref("TimeFrameIsPeriod", value ? 1 : 0); }
        }

        public int RpUPrefTimeFramePeriod
        {
            get { return GetPref("TimeFramePeriod", 0); }
            set { SetPref("TimeFramePeriod", value); }
        }

        public int RpUPrefTimeFrameNumPeriods
        {
            get { return GetPref("TimeFrameNumPeriods", 0); }
            set { SetPref("TimeFrameNumPeriods", value); }
        }

        public bool RpUPrefTimeFrameSelectToday
        {
            get { return GetPref("TimeFrameSelectToday", 0) != 0; }
            set { SetPref("TimeFrameSelectToday", value ? 1 : 0); }
        }

        private static int GetPref(string strName, int nDefault)
        {
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(m_strPrefKey))
                return key == null ? nDefault : (int)key.GetValue(strName, nDefault);
        }

        private static void SetPref(string strName, int nValue)
        {
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(m_strPrefKey))
                key.SetValue(strName, nValue, RegistryValueKind.DWord);
        }

        #endregion

        #region Time ranges

        public int RpGetLastFromSecs(int nPeriod, int nAmount) { return ToSecs(AddPeriods(DateTime.Now, nPeriod, -nAmount)); }
        public int RpGetLastToSecs(int nPeriod, int nAmount) { return ToSecs(AddPeriods(DateTime.Now, nPeriod, 0)); }
        public int RpGetThisFromSecs(int nPeriod) { return ToSecs(PeriodStart(DateTime.Now, nPeriod)); }
        public int RpGetThisToSecs(int nPeriod) { return ToSecs(AddPeriods(PeriodStart(DateTime.Now, nPeriod), nPeriod, 1)) - 1; }

        /// <summary>
        /// First second of the day, of the whole month when nDay is 0, of the whole year when nMonth is 0.
        /// </summary>
        public int RpGetSelectFromSecs(int nYear, int nMonth, int nDay)
        {
            int nPeriod;
            DateTime dtStart = SelectStart(nYear, nMonth, nDay, out nPeriod);
            return LastError != 0 ? 0 : ToSecs(dtStart);
        }

        public int RpGetSelectToSecs(int nYear, int nMonth, int nDay)
        {
            int nPeriod;
            DateTime dtStart = SelectStart(nYear, nMonth, nDay, out nPeriod);
            return LastError != 0 ? 0 : ToSecs(AddPeriods(dtStart, nPeriod, 1)) - 1;
        }

        private DateTime SelectStart(int nYear, int nMonth, int nDay, out int nPeriod)
        {
            nPeriod = nMonth == 0 ? nPeriodYear : nDay == 0 ? nPeriodMonth : nPeriodDay;
            LastError = 0;
            try { return new DateTime(nYear, nMonth == 0 ? 1 : nMonth, nMonth == 0 || nDay == 0 ? 1 : nDay); }
            catch (ArgumentOutOfRangeException)
            {
                LastError = EMConfigClass.ERR_INVALID_DATE;
                return DateTime.MinValue;
            }
        }

        /// <summary>
        /// Adds nAmount periods to dtTime; an unknown period sets LastError and leaves dtTime.
        /// </summary>
        private DateTime AddPeriods(DateTime dtTime, int nPeriod, int nAmount)
        {
            LastError = 0;
            switch (nPeriod)
            {
                case nPeriodHour: return dtTime.AddHours(nAmount);
                case nPeriodDay: return dtTime.AddDays(nAmount);
                case nPeriodWeek: return dtTime.AddDays(7 * nAmount);
                case nPeriodMonth: return dtTime.AddMonths(nAmount);
                case nPeriodQuarter: return dtTime.AddMonths(3 * nAmount);
                case nPeriodYear: return dtTime.AddYears(nAmount);
                default:
                    LastError = EMConfigClass.ERR_UNKNOWN_PERIOD;
                    return dtTime;
            }
        }

        private DateTime PeriodStart(DateTime dtTime, int nPeriod)
        {
            LastError = 0;
            switch (nPeriod)
            {
                case nPeriodHour: return dtTime.Date.AddHours(dtTime.Hour);
                case nPeriodDay: return dtTime.Date;
                case nPeriodWeek: return dtTime.Date.AddDays(-(((int)dtTime.DayOfWeek - (int)CultureInfo.CurrentCulture.DateTimeFormat.FirstDayOfWeek + 7) % 7));
                case nPeriodMonth: return new DateTime(dtTime.Year, dtTime.Month, 1);
                case nPeriodQuarter: return new DateTime(dtTime.Year, (dtTime.Month - 1) / 3 * 3 + 1, 1);
                case nPeriodYear: return new DateTime(dtTime.Year, 1, 1);
                default:
                    LastError = EMConfigClass.ERR_UNKNOWN_PERIOD;
                    return dtTime;
            }
        }

        private static int ToSecs(DateTime dtLocal)
        {
            return (int)new DateTimeOffset(dtLocal).ToUnixTimeSeconds();
        }

        #endregion
    }
}

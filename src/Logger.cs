namespace CyroRel.Core
{
    using System;
    using System.IO;

    /// <summary>
    /// Logging is disabled until Initialize runs and finds a trace file name; until then WriteLine
    /// does nothing.
    /// </summary>
    public static class Logger
    {
        static private string m_strDateTimeFormat = "";
        static private bool m_bIsEnabled = false;
        static private string m_strLogFile = "";
        static private int m_nIndent = 0;

        /// <summary>
        /// Indicates whether logging is enabled.
        /// </summary>
        public static bool BIsEnabled
        {
            get { return m_bIsEnabled; }
            set { m_bIsEnabled = value; }
        }

        private static string strDateFormatstring
        {
            get { return m_strDateTimeFormat; }
        }

        /// <summary>
        /// Initialize the Logger class. Must only be called once.
        /// </summary>
        /// <returns>Returns 0 on success.</returns>
        public static int Initialize()
        {
            AXEMCFGLib.EMUtilitiesClass objNmUtilities = null;
            try
            {
                objNmUtilities = new AXEMCFGLib.EMUtilitiesClass();
            }
            catch
            {
                return -1;
            }

            m_strLogFile = objNmUtilities.RpGetTraceFile();

            #region No Log File

            // An empty trace file name is not an error; logging stays off and success is returned.
            if (m_strLogFile == string.Empty)
            {
                m_bIsEnabled = false;
                return GraphErrors.CyroRel_SUCCESS;
            }

            #endregion

            #region Log File

            m_bIsEnabled = true;

            // Reads the NMAPI formats, which are only set after NMAPI.InitializeClass, but the
            // result is never used, because WriteLine timestamps with DateTime.Now.ToString().
            m_strDateTimeFormat = NMAPI.StrDateFormat + " " + NMAPI.StrTimeFormat;

            if (File.Exists(m_strLogFile))
            {
                return GraphErrors.CyroRel_SUCCESS;
            }

            try
            {
                // Creates the file empty and closes the handle right away, so later appends do not
                // find it locked.
                File.Create(m_strLogFile).Close();
                return GraphErrors.CyroRel_SUCCESS;
            }
            catch
            {
                return GraphErrors.LOGGER_CREATEFILEFAILED;
            }

            #endregion
        }

        /// <summary>
        /// This member will immediately return if logging is disabled. 
        /// When the string begins with '>>' it will increase the indent in the log file.
        /// When the string begins with '<<' it will decrease the indent in the log file.
        /// The string is prefixed with the datetime.
        /// </summary>
        /// <param name="strMessage">The message to be logged.</param>
        public static void WriteLine(string strMessage)
        {
            if (!m_bIsEnabled)
                return;

            // The indent is reduced before the line is written, so a "<<" line lines up with its
            // ">>" line. The indent never goes below zero. Messages of two characters or fewer
            // leave the indent unchanged, and a null message throws.
            if (strMessage.Length > 2 && strMessage.Substring(0, 2) == "<<")
                m_nIndent += (m_nIndent > 0 ? -1 : 0);

            string strIndent = "";
            for (int i = 0; i < m_nIndent; i++)
                strIndent += "  ";

            // The indent is increased after the line is written, so only the lines that follow are
            // indented.
            if (strMessage.Length > 2 && strMessage.Substring(0, 2) == ">>")
                m_nIndent++;

            FileStream fStream = null;
            try
            {
                fStream = File.Open(m_strLogFile, FileMode.Append);
            }
            catch
            {
                // If the file cannot be opened, the message is dropped; the indent change has
                // already been applied.
                return;
            }

            using (StreamWriter sWriter = new StreamWriter(fStream))
            {
                sWriter.WriteLine(string.Format("[{0}] {1}{2}", DateTime.Now.ToString(), strIndent, strMessage));
                sWriter.Close();
            }

            fStream.Close();
        }
    }
}

/*
 * Appends one timestamped line per call to a log file in a fixed folder, but only when that folder
 * already exists; if the file can't be opened, the message is dropped without an error.
 */
namespace CyroRel.Core
{
    using System;
    using System.IO;

    public static class AxDebugWriter
    {
        private const string m_strAxDebugFile = "CyroRel.log";
        private const string m_strAxDebugDir = @"C:\AxDebug";

        public static void WriteLine(string strMessage)
        {
            // Nothing here creates the folder, so creating it is what turns this output on.
            if (Directory.Exists(m_strAxDebugDir))
            {
                FileStream fStream = null;
                try
                {
                    fStream = File.Open(string.Format(@"{0}\{1}", m_strAxDebugDir, m_strAxDebugFile), FileMode.Append);
                }
                catch
                {
                    return;
                }

                using (StreamWriter sWriter = new StreamWriter(fStream))
                {
                    sWriter.WriteLine(string.Format("[{0}] {1}", DateTime.Now.ToString(), strMessage));
                    sWriter.Close();
                }

                fStream.Close();
            }

        }
    }

}

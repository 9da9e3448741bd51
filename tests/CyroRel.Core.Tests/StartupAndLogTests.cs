/*
 * Tests that run after StartedTest's constructor has initialized the logger and NMAPI. They check
 * that NMAPI.InitializeClass takes its values from the settings file, that a missing root folder
 * gives the component's error code and message, and how Logger and AxDebugWriter write their
 * lines. Settings.Set rewrites the file only until its using block ends. Tests that delete shared
 * files rely on parallel runs being disabled for the assembly.
 */
using System.IO;
using System.Linq;
using Xunit;

namespace CyroRel.Core.Tests
{
    public class StartupAndLogTests : StartedTest
    {
        [Fact]
        public void InitializeClassTakesTheSettings()
        {
            Assert.Equal("dd/MM/yyyy", NMAPI.StrDateFormat);
            Assert.Equal(Settings.Get("TimeFormat"), NMAPI.StrTimeFormat);
            Assert.Equal(Settings.Get("RootDir"), NMAPI.StrNMRoot);
            Assert.Equal(Settings.Get("RootDir") + @"\Graphs\", NMAPI.StrGraphPath);
        }

        [Fact]
        public void InitializeClassGivesTheComponentErrorForAMissingRootFolder()
        {
            using (Settings.Set("RootDir", "/no/such/root"))
            {
                // The constructor's call read the unchanged file, so InitializeClass runs again
                // inside the block to pick up the bad root.
                int nResult = NMAPI.InitializeClass();
                Assert.Equal(AXEMCFGLib.EMConfigClass.ERR_FOLDER_NOT_FOUND, nResult);
                Assert.Equal("Error 30005: The root folder does not exist.", GraphErrors.GetErrorMessage(nResult));
            }
        }

        [Fact]
        public void TraceLinesAreIndentedBetweenOpeningAndClosingLines()
        {
            string strTraceFile = Settings.Get("TraceFile");
            File.Delete(strTraceFile);
            // Initialize runs again after the trace file is deleted, so the file then holds only
            // this test's five lines.
            Assert.Equal(0, Logger.Initialize());
            Logger.WriteLine(">> Outer");
            Logger.WriteLine(">> Inner");
            Logger.WriteLine("work");
            Logger.WriteLine("<< Inner");
            Logger.WriteLine("<< Outer");

            // Everything up to and including the first "] " is cut off, so "[stamp] >> Inner"
            // becomes ">> Inner".
            string[] astrLines = File.ReadAllLines(strTraceFile).Select(l => l.Substring(l.IndexOf("] ") + 2)).ToArray();
            // Whatever precedes ">>" on the first line is taken as the base, so only relative
            // indentation is checked: two spaces per open level.
            string strIndent = astrLines[0].Substring(0, astrLines[0].IndexOf(">>"));
            Assert.Equal(new[] { ">> Outer", "  >> Inner", "    work", "  << Inner", "<< Outer" }.Select(l => strIndent + l), astrLines);
        }

        [Fact]
        public void NoTraceIsWrittenWithoutATraceFileName()
        {
            string strTraceFile = Settings.Get("TraceFile");
            File.Delete(strTraceFile);
            using (Settings.Set("TraceFile", ""))
            {
                Assert.Equal(0, Logger.Initialize());
                Logger.WriteLine("not written");
            }
            // The file was deleted before the block, so its absence shows that an empty name
            // writes nothing.
            Assert.False(File.Exists(strTraceFile));
        }

        [Fact]
        public void DebugLinesAreWrittenOnlyWhereTheDebugFolderExists()
        {
            const string strDir = @"C:\AxDebug", strFile = @"C:\AxDebug\CyroRel.log";
            // The folder must be absent for the first write to be tested, and the true argument
            // also removes its contents.
            if (Directory.Exists(strDir))
                Directory.Delete(strDir, true);
            File.Delete(strFile);
            AxDebugWriter.WriteLine("not written");
            Assert.False(File.Exists(strFile));

            Directory.CreateDirectory(strDir);
            try
            {
                AxDebugWriter.WriteLine("first");
                AxDebugWriter.WriteLine("second");
                string[] astrLines = File.ReadAllLines(strFile);
                Assert.Equal(2, astrLines.Length);
                // The \S requires the bracketed prefix to begin with a non-space character before
                // the message.
                Assert.Matches(@"^\[\S.*\] first$", astrLines[0]);
                Assert.Matches(@"^\[\S.*\] second$", astrLines[1]);
            }
            finally
            {
                // The folder is removed even when an assertion fails, so later runs start without
                // it.
                Directory.Delete(strDir, true);
                File.Delete(strFile);
            }
        }
    }
}

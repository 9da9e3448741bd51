/*
 * Tests how NMAPI turns settings into values: connection strings and connector type, Unix-second
 * time ranges, stored preferences, record limits and BMP to PDF conversion. Settings.Set changes a
 * setting inside its using block, and NMAPI.InitializeClass is called again so that NMAPI reads
 * the changed value. Several tests write to the current-user and local-machine registry and either
 * restore or reuse what they write.
 */
using System;
using System.Drawing;
using System.IO;
using Microsoft.Win32;
using Xunit;

namespace CyroRel.Core.Tests
{
    public class NmapiTests : StartedTest
    {
        [Fact]
        public void GetConnStringSelectsTheConnectorFromTheDriver()
        {
            string strConnString = "";
            // A string with Driver= is treated as SQL Server: "Provider=SQLOLEDB;" is prepended,
            // ";Trusted_Connection=yes" is appended, and the connector becomes OleDB.
            using (Settings.Set("ConnectionString", "Driver={SQL Server};Server=db;Database=stats"))
            {
                Assert.Equal(0, NMAPI.InitializeClass());
                Assert.Equal(0, NMAPI.GetConnString(ref strConnString));
                Assert.Equal("Provider=SQLOLEDB;Driver={SQL Server};Server=db;Database=stats;Trusted_Connection=yes", strConnString);
                Assert.Equal(NMAPI.EDataConnectors.OleDB, NMAPI.EDataConnector);
            }
            // With an empty string InitializeClass still succeeds, and the failure only appears
            // when GetConnString is called.
            using (Settings.Set("ConnectionString", ""))
            {
                Assert.Equal(0, NMAPI.InitializeClass());
                Assert.Equal(GraphErrors.CyroRel_FAILED_LOAD_CONNECTIONSTRING, NMAPI.GetConnString(ref strConnString));
            }

            // Re-initialising after the blocks returns to the configured settings: a MySQL-style
            // string starting "Server=" with the ConnectionEPassword value inserted unchanged as
            // Pwd.
            Assert.Equal(0, NMAPI.InitializeClass());
            Assert.Equal(0, NMAPI.GetConnString(ref strConnString));
            Assert.StartsWith("Server=", strConnString);
            Assert.Contains("Pwd=" + Settings.Get("ConnectionEPassword") + ";", strConnString);
            Assert.Equal(NMAPI.EDataConnectors.MySQL, NMAPI.EDataConnector);
        }

        [Fact]
        public void TimeRangesSpanTheirPeriods()
        {
            int nFrom = 0, nTo = 0;
            // Day 0 selects the whole month. February of this year has 28 days, so To - From = 28
            // * 86400 - 1 = 2419199, and day 29 does not exist there, which gives a nonzero code.
            Assert.Equal(0, NMAPI.GetSelectFromToSeconds(2026, 2, 0, ref nFrom, ref nTo));
            Assert.Equal(new DateTimeOffset(new DateTime(2026, 2, 1)).ToUnixTimeSeconds(), nFrom);
            Assert.Equal(28 * 86400 - 1, nTo - nFrom);
            Assert.NotEqual(0, NMAPI.GetSelectFromToSeconds(2026, 2, 29, ref nFrom, ref nTo));

            long nNow = DateTimeOffset.Now.ToUnixTimeSeconds();
            // For the last 2 days, nTo is now with up to 2 s of slack, and the span is 172800 s
            // with one second of tolerance.
            Assert.Equal(0, NMAPI.GetLastFromToSeconds((int)Constants.eTimeRange.Day, 2, ref nFrom, ref nTo));
            Assert.InRange(nTo, nNow, nNow + 2);
            Assert.InRange(nTo - nFrom, 2 * 86400, 2 * 86400 + 1);

            // "This hour" runs from the start of the current hour to its last second, a span of
            // 3599 s that contains now.
            Assert.Equal(0, NMAPI.GetThisFromToSeconds((int)Constants.eTimeRange.Hour, ref nFrom, ref nTo));
            Assert.Equal(3600 - 1, nTo - nFrom);
            Assert.InRange(nNow, nFrom, nTo);

            // Unknown and 7 are not valid periods, so both calls give nonzero codes.
            Assert.NotEqual(0, NMAPI.GetLastFromToSeconds((int)Constants.eTimeRange.Unknown, 1, ref nFrom, ref nTo));
            Assert.NotEqual(0, NMAPI.GetThisFromToSeconds(7, ref nFrom, ref nTo));
        }

        [Fact]
        public void PreferencesAreReadBack()
        {
            // The red component is random so that a value left from an earlier run cannot pass.
            // Alpha 255 keeps the ARGB nonzero, and Program treats 0 as no stored colour.
            Color clrLine = Color.FromArgb(255, new Random().Next(256), 20, 30);
            NMAPI.SetCheckLineColor(9101, clrLine);
            Assert.Equal(clrLine.ToArgb(), NMAPI.GetCheckLineColorArgb(9101));

            int nFromSecs = new Random().Next();
            NMAPI.nTimeFrameFromSecs = nFromSecs;
            Assert.Equal(nFromSecs, NMAPI.nTimeFrameFromSecs);

            // Disabling and then enabling leaves the tooltip enabled for later use.
            ToolTips.DisableToolTip(ToolTips.iToolTipZedGraphScrolling);
            Assert.False(ToolTips.IsEnabled(ToolTips.iToolTipZedGraphScrolling));
            ToolTips.EnableToolTip(ToolTips.iToolTipZedGraphScrolling);
            Assert.True(ToolTips.IsEnabled(ToolTips.iToolTipZedGraphScrolling));
        }

        [Fact]
        public void EnvironmentValuesComeFromTheSettings()
        {
            string strFolder = "";
            Assert.Equal(0, NMAPI.GetTempFolder(ref strFolder));
            Assert.Equal(Settings.Get("TempDir"), strFolder);
            Assert.Equal(0, NMAPI.GetReportFolder(ref strFolder));
            Assert.Equal(Settings.Get("RootDir"), strFolder);
            // Numbers are compared through ToString, so each getter must parse the stored text
            // back to the same digits.
            Assert.Equal(Settings.Get("GraphMsgIcon"), NMAPI.GetGraphMsgIcon().ToString());
            Assert.Equal(Settings.Get("GraphMsgLine"), NMAPI.GetGraphMsgLine());
            Assert.Equal(Settings.Get("WebConfigExe"), NMAPI.GetWebCfgExe());
            Assert.Equal(Settings.Get("Url"), NMAPI.GetWebAccessUrl());
            Assert.Equal(Settings.Get("DecimalFormat"), NMAPI.GetDecimalFormat());
            Assert.Equal(Settings.Get("YMinOffsetPct"), NMAPI.GetYMinOffsetPct().ToString());
            Assert.Equal(Settings.Get("YMaxOffsetPct"), NMAPI.GetYMaxOffsetPct().ToString());
        }

        [Fact]
        public void RecordLimitsHaveDefaultsAndStoredValues()
        {
            string[] astrNames = { "GrTblMsaRecordLimit", "GrTblMsaRecordWarning", "GrTblSqlRecordLimit", "GrTblSqlRecordWarning" };
            Func<int[]> limits = () => new[] { NMAPI.GetGrTblMsaRecordLimit(), NMAPI.GetGrTblMsaRecordWarning(), NMAPI.GetGrTblSqlRecordLimit(), NMAPI.GetGrTblSqlRecordWarning() };
            // Writing under HKEY_LOCAL_MACHINE needs write access to that hive.
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(@"Software\BradeNor\Environmental Monitor\Stats"))
            {
                // The values are removed first so that the defaults are read.
                foreach (string strName in astrNames)
                    key.DeleteValue(strName, false);
                Assert.Equal(new[] { 10000000, 2000000, 2000000000, 1000000000 }, limits());
                try
                {
                    // String values are ignored and the defaults remain, so only DWORD values
                    // count.
                    foreach (string strName in astrNames)
                        key.SetValue(strName, "5", RegistryValueKind.String);
                    Assert.Equal(new[] { 10000000, 2000000, 2000000000, 1000000000 }, limits());
                    // The DWORDs 11 to 14 come back in the order MSA limit, MSA warning, SQL
                    // limit, SQL warning.
                    for (int i = 0; i < astrNames.Length; i++)
                        key.SetValue(astrNames[i], 11 + i, RegistryValueKind.DWord);
                    Assert.Equal(new[] { 11, 12, 13, 14 }, limits());
                }
                finally
                {
                    // The finally removes the values so that the defaults apply again even if an
                    // assertion failed.
                    foreach (string strName in astrNames)
                        key.DeleteValue(strName, false);
                }
            }
        }

        [Fact]
        public void ConvertBmp2PdfWritesAPdfOfTheBitmap()
        {
            string strBmp = Path.Combine(Path.GetTempPath(), "CyroRel.Tests.bmp"), strPdf = Path.ChangeExtension(strBmp, ".pdf");
            File.Delete(strPdf);
            // A 40 by 30 bitmap is saved as BMP, and the single PDF page must be 40 points wide,
            // matching the bitmap's pixel width.
            using (Bitmap bmp = new Bitmap(40, 30))
                bmp.Save(strBmp, System.Drawing.Imaging.ImageFormat.Bmp);
            Assert.Equal(0, NMAPI.ConvertBmp2Pdf(strBmp, strPdf));
            iTextSharp.text.pdf.PdfReader objReader = new iTextSharp.text.pdf.PdfReader(strPdf);
            Assert.Equal(1, objReader.NumberOfPages);
            Assert.Equal(40f, objReader.GetPageSize(1).Width);
        }
    }
}

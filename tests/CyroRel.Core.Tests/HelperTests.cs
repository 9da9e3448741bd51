/*
 * Exercises the CyroRel.Core helpers that need no database: writing panes to PDF, error and
 * tooltip texts, the colour list, drawing info and line images, and the process timers.
 * ProcessTimes holds static state that the timer test resets before and after use.
 */
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using CyroRel.Core.Utilities;
using SolvaRen.Core.Utilities;
using Xunit;
using ZedGraph;

namespace CyroRel.Core.Tests
{
    public class HelperTests : StartedTest
    {
        [Fact]
        public void PanesAreWrittenToAPdfPageEach()
        {
            string strPdf = Path.Combine(Path.GetTempPath(), "CyroRel.Tests.Panes.pdf");
            File.Delete(strPdf);
            GraphPane objPane = new GraphPane(new RectangleF(0, 0, 700, 520), "Disk usage", "Time", "Percent");
            objPane.AddCurve("Disk C", new double[] { 1, 2, 3 }, new double[] { 10, 30, 20 }, Color.Blue);
            // Two panes, the second default-constructed, give two pages. The first page is wider
            // than it is tall because the pane is 700 by 520.
            new PdfTools().ConvertPaneToPdf(new[] { objPane, new GraphPane() }, strPdf);

            iTextSharp.text.pdf.PdfReader objReader = new iTextSharp.text.pdf.PdfReader(strPdf);
            Assert.Equal(2, objReader.NumberOfPages);
            Assert.True(objReader.GetPageSizeWithRotation(1).Width > objReader.GetPageSizeWithRotation(1).Height);

            string strMissing = "/no/such/folder/CyroRel.pdf";
            // The single-pane overload raises DirectoryNotFoundException for a missing folder and
            // creates no file. That exception is an IOException, which is what Program catches.
            Assert.Throws<DirectoryNotFoundException>(() => new PdfTools().ConvertPaneToPdf(objPane, strMissing));
            Assert.False(File.Exists(strMissing));
        }

        [Fact]
        public void ErrorMessagesComeFromTheToolOrTheComponent()
        {
            // Messages have the form "Error <code>: <text>"; tool codes get the tool's text, and
            // component codes such as 30001 get the configuration component's description.
            Assert.Equal("Error 20005: Unable to open database connection.", GraphErrors.GetErrorMessage(GraphErrors.TRANS_OPENDBFAILED));
            Assert.Equal("Error 30001: The settings file was not found.", GraphErrors.GetErrorMessage(AXEMCFGLib.EMConfigClass.ERR_FILE_NOT_FOUND));
        }

        [Fact]
        public void DrawingHelpersGiveColoursAndLines()
        {
            // Asking for 15 colours gives 15 distinct ones, while asking for 16 gives 50 distinct
            // ARGB values, so the list can be longer than the count requested.
            Assert.Equal(15, Colors.GetColorList(15).Distinct().Count());
            Assert.Equal(50, Colors.GetColorList(16).Select(c => c.ToArgb()).Distinct().Count());

            CyroRelsDrawingInfo objInfo = new CyroRelsDrawingInfo();
            objInfo.AddGraphCheckInfo(1, "server1", "Disk C", Color.Red);
            objInfo.AddGraphCheckInfo(2, "server1", "Disk D", Color.Blue);
            // The colour is changed by check ID, so the entry for check 2 turns green while the
            // order and the entry for check 1 stay as they were.
            objInfo.SetGraphCheckLineColor(2, Color.Green);
            Assert.Equal(new[] { Color.Red, Color.Green }, objInfo.LstGraphs.Select(g => g.ClrLineColor));

            // In a 20 by 11 image, the middle pixel row (y = 5) carries the line colour and the
            // top row is fully transparent.
            using (Bitmap imgLine = (Bitmap)ImageMethods.CreateCheckLineImage(Color.Red, new Size(20, 11)))
            {
                Assert.Equal(Color.Red.ToArgb(), imgLine.GetPixel(10, 5).ToArgb());
                Assert.Equal(0, imgLine.GetPixel(10, 0).A);
            }
        }

        [Fact]
        public void ToolTipTextsAreFoundById()
        {
            Assert.StartsWith("To zoom, locate your cursor", ToolTips.GetToolTipText(ToolTips.iToolTipZedGraphScrolling));
            Assert.StartsWith("To zoom, click and hold", ToolTips.GetToolTipText(ToolTips.iToolTipZedGraphBoxSelection));
            Assert.EndsWith("CyroRel.exe [checkID],[checkID]", ToolTips.GetToolTipText(ToolTips.iToolTipSolvaRensStartUp));
            // An unknown ID gives this fixed fallback text rather than null or an exception.
            Assert.Equal("Tooltip Text not found!", ToolTips.GetToolTipText(4));
        }

        [Fact]
        public void ProcessTimesAddUpUntilReset()
        {
            // Reset first so that time from earlier runs is not counted.
            ProcessTimes.ResetProcessTimes();
            // Each pass times 20 ms and then waits 20 ms untimed, so two passes give about 40 ms
            // per timer. The upper bound of 79 fails if the untimed 40 ms were counted or if Start
            // restarted instead of adding.
            for (int i = 0; i < 2; i++)
            {
                ProcessTimes.StartDatabaseTime();
                ProcessTimes.StartPlotTime();
                ProcessTimes.StartTotalProcessTime();
                Thread.Sleep(20);
                ProcessTimes.StopDatabaseTime();
                ProcessTimes.StopPlotTime();
                ProcessTimes.StopTotalProcessTime();
                Thread.Sleep(20);
            }
            Assert.All(new[] { ProcessTimes.GetDatabaseTime(), ProcessTimes.GetPlotTime(), ProcessTimes.GetTotalProcesstime() }, t => Assert.InRange(t, 40, 79));

            // Reset sets all three totals back to 0.
            ProcessTimes.ResetProcessTimes();
            Assert.Equal(new long[] { 0, 0, 0 }, new[] { ProcessTimes.GetDatabaseTime(), ProcessTimes.GetPlotTime(), ProcessTimes.GetTotalProcesstime() });
        }
    }
}

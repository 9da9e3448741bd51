/*
 * Reads the first command-line argument as a list of check IDs, loads each check and its check
 * type, queries each check's numeric results and renders them with ZedGraph into a PDF in the
 * report folder. Main initialises the logger, then NMAPI, and only then calls Run. Run opens the
 * database connection around DrawChecks and closes it in a finally. Each step returns an int code
 * where 0 means success, and the first nonzero code it reaches is returned at once. Main prints
 * that code's message and exits with 1.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using CyroRel.Core;
using CyroRel.Core.Data;
using SolvaRen.Core.Utilities;
using ZedGraph;

namespace CyroRel.Example
{
    /// <summary>
    /// Draws the last day's results of the checks named on the command line, as "1,2", into a PDF
    /// with one graph per check type.
    /// </summary>
    internal static class Program
    {
        private static int Main(string[] args)
        {
            // With no argument it prints the start-up tooltip text as usage and exits with 1
            // before the logger or NMAPI is initialised.
            if (args.Length == 0)
            {
                Console.WriteLine(ToolTips.GetToolTipText(ToolTips.iToolTipSolvaRensStartUp));
                return 1;
            }

            // Each initialisation runs only if the previous one returned 0, so a failing step
            // skips the rest and its code is the one printed.
            int nResult = Logger.Initialize();
            if (nResult == 0)
                nResult = NMAPI.InitializeClass();
            if (nResult == 0)
                nResult = Run(args[0]);
            if (nResult != 0)
                Console.WriteLine(GraphErrors.GetErrorMessage(nResult));
            // Any nonzero code becomes exit code 1; the specific code appears only in the printed
            // message.
            return nResult == 0 ? 0 : 1;
        }

        private static int Run(string strCheckIDs)
        {
            Transactions objTransactions = new Transactions();
            string strException = "";
            // A failed Initialize returns before the try block, so CloseDBConn is not called for a
            // connection that was never opened.
            int nResult = objTransactions.Initialize();
            if (nResult != 0)
                return nResult;
            // OpenDBConn puts the driver's error text in strException; it is printed here because
            // Main prints only the generic message for the code.
            if ((nResult = objTransactions.OpenDBConn(ref strException)) != 0)
            {
                Console.WriteLine(strException);
                return nResult;
            }
            // The finally closes the connection on every return from DrawChecks and also when
            // DrawChecks throws.
            try
            {
                return DrawChecks(objTransactions, strCheckIDs);
            }
            finally
            {
                objTransactions.CloseDBConn();
            }
        }

        private static int DrawChecks(Transactions objTransactions, string strCheckIDs)
        {
            DataTable dtChecks = null;
            // The raw argument goes straight to GetChecks; the tests show that non-numeric entries
            // are skipped and that a list with none gives TRANS_EXECQUERYFAILED.
            int nResult = objTransactions.GetChecks(strCheckIDs, ref dtChecks);
            if (nResult != 0)
                return nResult;
            // IDs that parse but match no check give an empty table, which is reported as
            // CHECKID_NOTEXISTING instead of producing an empty PDF.
            if (dtChecks.Rows.Count == 0)
                return GraphErrors.CyroRel_CHECKID_NOTEXISTING;

            int nFromSecs = 0, nToSecs = 0;
            // One window is computed for the last day ending now, so nToSecs - nFromSecs is about
            // 86400, and it is reused for every check below.
            if ((nResult = NMAPI.GetLastFromToSeconds((int)Constants.eTimeRange.Day, 1, ref nFromSecs, ref nToSecs)) != 0)
                return nResult;

            // The checks of each check type.
            Dictionary<int, CyroRelsDrawingInfo> dictGraphs = new Dictionary<int, CyroRelsDrawingInfo>();
            // The palette is indexed modulo its length, so the index below wraps if the list is
            // shorter than the number of checks.
            List<Color> lstColors = Colors.GetColorList(dtChecks.Rows.Count);
            int nNextColor = 0;
            foreach (DataRow drCheck in dtChecks.Rows)
            {
                int nCheckID = Convert.ToInt32(drCheck["ID"]);
                DataTable dtType = null;
                if ((nResult = objTransactions.GetCheckTypeInformation(nCheckID.ToString(), ref dtType)) != 0)
                    return nResult;
                DataRow drType = dtType.Rows[0];
                int nCheckTypeID = Convert.ToInt32(drType["CheckTypeID"]);
                CyroRelsDrawingInfo objGraph;
                // The first check of a type creates its graph and takes the title and Y label from
                // the type row; later checks of that type only add a curve.
                if (!dictGraphs.TryGetValue(nCheckTypeID, out objGraph))
                {
                    dictGraphs[nCheckTypeID] = objGraph = new CyroRelsDrawingInfo();
                    objGraph.m_Def.NCheckTypeID = nCheckTypeID;
                    objGraph.m_Def.StrTitle = drType["Name"].ToString();
                    objGraph.m_Def.StrDescription = drType["GraphYLabel"].ToString();
                }

                int nArgb = NMAPI.GetCheckLineColorArgb(nCheckID);
                // A stored user colour wins, and 0 means none is stored. For example, if check
                // 9101 has a stored colour and 9102 has none, 9102 gets lstColors[0], because
                // nNextColor advances only when the palette is used.
                Color clrLine = nArgb != 0 ? Color.FromArgb(nArgb) : lstColors[nNextColor++ % lstColors.Count];
                objGraph.AddGraphCheckInfo(nCheckID, drCheck["Host"].ToString(), drCheck["DisplayName"].ToString(), clrLine);
            }

            List<GraphPane> lstPanes = new List<GraphPane>();
            // One pane is built per check type, and ConvertPaneToPdf writes each pane to its own
            // page.
            foreach (CyroRelsDrawingInfo objGraph in dictGraphs.Values)
            {
                GraphPane objPane = new GraphPane(new RectangleF(0, 0, 700, 520), objGraph.m_Def.StrTitle, "Time", objGraph.m_Def.StrDescription);
                objPane.XAxis.Type = AxisType.Date;
                foreach (CyroRelInfo objCheck in objGraph.LstGraphs)
                {
                    DataTable dtResults = null;
                    // One query per check, all over the same from/to window.
                    if ((nResult = objTransactions.GetCheckResultsFromTo(objCheck.NCheckID, nFromSecs, nToSecs, ref dtResults)) != 0)
                        return nResult;
                    PointPairList lstPoints = new PointPairList();
                    foreach (DataRow drResult in dtResults.Rows)
                    {
                        // TimeSecs holds Unix seconds, which are converted to local time so the
                        // date axis shows the local clock.
                        DateTime dtTime = DateTimeOffset.FromUnixTimeSeconds(Convert.ToInt64(drResult["TimeSecs"])).LocalDateTime;
                        lstPoints.Add(new XDate(dtTime), Convert.ToDouble(drResult["DataDblVal"]));
                    }
                    // The legend reads "DisplayName (Host)", for example "Disk C (server1)".
                    // SymbolType.None draws lines without point markers.
                    objPane.AddCurve(string.Format("{0} ({1})", objCheck.StrDisplayName, objCheck.StrHost), lstPoints, objCheck.ClrLineColor, SymbolType.None);
                    Console.WriteLine("Check {0} {1} on {2}: {3} results", objCheck.NCheckID, objCheck.StrDisplayName, objCheck.StrHost, dtResults.Rows.Count);
                }
                // AxisChange recalculates the axis ranges from the curves just added and must run
                // before the pane is rendered.
                objPane.AxisChange();
                lstPanes.Add(objPane);
            }

            string strFolder = "";
            if ((nResult = NMAPI.GetReportFolder(ref strFolder)) != 0)
                return nResult;
            string strPdf = Path.Combine(strFolder, "CyroRel.Example.pdf");
            // Removes the previous run's PDF; File.Delete does nothing when the file is absent.
            File.Delete(strPdf);
            try
            {
                // Only I/O and access errors become FAILED_SAVE_PDF (a missing folder raises
                // DirectoryNotFoundException, an IOException). Other exceptions leave Main after
                // the finally in Run has closed the connection.
                new PdfTools().ConvertPaneToPdf(lstPanes.ToArray(), strPdf);
            }
            catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException)
            {
                return GraphErrors.CyroRel_FAILED_SAVE_PDF;
            }
            Console.WriteLine("PDF: {0}", strPdf);
            return GraphErrors.CyroRel_SUCCESS;
        }
    }
}

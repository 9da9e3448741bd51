/*
 * Reads check types, checks and graph data into DataTables over one database connection, either
 * OLE DB or MySQL as chosen by NMAPI.EDataConnector. Callers use Initialize to build the
 * connection from NMAPI.GetConnString, OpenDBConn to open it, the query methods, and then
 * CloseDBConn. Every query method builds a SELECT string and passes it to ExecuteTableQuery, which
 * runs it on whichever connection the connector selects and turns any exception into a GraphErrors
 * code. Methods that return int give 0 on success, except CountRecords, which gives the row count.
 * EDataConnector is read again on each call, so it must keep the value it had at Initialize, or
 * the null connection field is used.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Data.OleDb;
using MySql.Data.MySqlClient;

namespace CyroRel.Core.Data
{
    /// <summary>
    /// Retrieves and saves the results of checks.
    /// </summary>
    public class Transactions
    {

        // DB related

        private OleDbConnection        m_objOleDbConnection;
        private MySqlConnection        m_objMySqlConnection;
        /// <summary>
        /// Filled by Initialize through GetConnString and used only to create the connection
        /// object.
        /// </summary>
        private string                  m_strConnectionString;
        private int                     m_nLastError;
        public int                 NLastError
        {
            get { return m_nLastError; }
            set { m_nLastError = value; }
        }

        #region Public methods

        /// <summary>
        /// Constructor.
        /// </summary>
        public Transactions()
        {
            // Both connections stay null until Initialize, so OpenDBConn called before it fails on
            // a null connection and reports TRANS_OPENDBFAILED.
            Logger.WriteLine(">> Transactions::Transactions()");

            m_objOleDbConnection = null;
            m_objMySqlConnection = null;

            Logger.WriteLine("<< Transactions::Transactions()");
        }

        /// <summary>
        /// Initialize object
        /// </summary>
        /// <returns>0: OK, !0: NOK</returns>
        public int              Initialize()
        {
            int                 nResult = -1;

            Logger.WriteLine(">> Transactions::Initialize");

            // A nonzero result from GetConnString is passed back unchanged and no connection is
            // created, so both fields stay null.
            if ((nResult = NMAPI.GetConnString(ref m_strConnectionString)) != 0)
            {
                Logger.WriteLine(string.Format("<< Transactions::Initialize failed because GetConnString failed, result: {0}", nResult));
                return nResult;
            }

            // OleDB selects OLE DB and any other connector selects MySQL. Only the matching
            // connection field is set, the other stays null, so every later branch must test
            // EDataConnector the same way.
            if (NMAPI.EDataConnector == NMAPI.EDataConnectors.OleDB)
            {
                // Creating the connection does not open it; that is left to OpenDBConn.
                m_objOleDbConnection = new OleDbConnection(m_strConnectionString);
            } else {
                m_objMySqlConnection = new MySqlConnection(m_strConnectionString);
            }

            nResult = 0;

            Logger.WriteLine(string.Format("<< Transactions::Initialize, result: {0}", nResult));
            return nResult;
        }

        /// <summary>
        /// Retrieve Y-values
        /// </summary>
        /// <param name="nCheckTypeID">Check type ID</param>
        /// <param name="dtResults">Results</param>
        /// <returns>0: OK, !0: NOK</returns>
        public int              GetYValuesCheck(int nCheckTypeID, ref DataTable dtResults)
        {
            int                 nResult = -1;

            Logger.WriteLine(string.Format(">> Transactions::GetYValuesCheck( nCheckTypeID:[{0}], .. )", nCheckTypeID));

            string strQuery     = string.Empty;

            // Select from Checktypes
            //
            strQuery            = string.Format(
                                    "SELECT * FROM CheckTypes WHERE ID={0}",
                                    nCheckTypeID);

            nResult             = ExecuteTableQuery( strQuery, ref dtResults);


            Logger.WriteLine(string.Format("<< Transactions::GetYValuesCheck, result: {0}", nResult));
            return nResult;
        }

        /// <summary>
        /// Retrieve gragh data between time interval
        /// </summary>
        /// <param name="nCheckID"></param>
        /// <param name="nFromSecs"></param>
        /// <param name="nToSecs"></param>
        /// <param name="dtGraphData"></param>
        /// <returns>0: OK, !0: NOK</returns>
        public int              GetCheckResultsFromTo( Int32 nCheckID, Int32 nFromSecs, Int32 nToSecs, ref DataTable dtGraphData) 
        {
            int                 nResult = -1;
            string              strQuery;

            Logger.WriteLine(string.Format(">> Transactions::GetCheckResultsFromTo( m_nCheckID:[{0}], nFromSecs:[{1}], nToSecs:[{2}], .. )", nCheckID, nFromSecs, nToSecs));
 
            strQuery            = String.Empty;
            // BETWEEN includes both ends, so from 3600 to 7200 returns rows stamped exactly 3600
            // and 7200, in ascending TimeSecs order. If nFromSecs is greater than nToSecs, nothing
            // matches and the result is an empty table with status 0. The inner join drops
            // GraphData rows whose CheckID has no row in Checks.
            strQuery            = string.Format(
                                    "SELECT GraphData.ID,GraphData.TimeSecs,GraphData.CheckID,GraphData.ResultID,GraphData.DataVal, " +
                                    "GraphData.DataDblVal " +
                                    "FROM GraphData INNER JOIN Checks ON Checks.ID = GraphData.CheckID " +
                                    "WHERE CheckID={0} " +
                                    "AND TimeSecs BETWEEN {1} AND {2} " +
                                    "ORDER BY TimeSecs ",
                                    nCheckID, nFromSecs, nToSecs);

            nResult             = ExecuteTableQuery(strQuery, ref dtGraphData);

            Logger.WriteLine(string.Format("<< Transactions::GetCheckResultsFromTo, result: [{0}]", nResult));
            return nResult;
        }

        #region DB Connection Handling

        /// <summary>
        /// Establish connection to database
        /// </summary>
        /// <param name="strRetException"></param>
        /// <returns>0: OK, !0: NOK</returns>
        public int              OpenDBConn(ref string strRetException)
        {
            int                 nResult = -1;
            // Cleared first, so a message from an earlier failed call is not returned after a
            // successful open.
            strRetException     = "";

            Logger.WriteLine(string.Format(">> Transaction::OpenDBConn()"));

            try
            {
                // Every exception is caught below, including the NullReferenceException from a
                // connection that Initialize never created, and becomes TRANS_OPENDBFAILED, with
                // its message returned in strRetException.
                if (NMAPI.EDataConnector == NMAPI.EDataConnectors.OleDB) {
                    m_objOleDbConnection.Open();
                } else {
                    m_objMySqlConnection.Open();
                }

                nResult         = 0;
            }
            catch (Exception e)
            {
                Logger.WriteLine(string.Format("Exception: {0}", e.Message));

                AxDebugWriter.WriteLine(string.Format("Failed to open database Reason: {0}", e.Message));
                
                strRetException = e.Message;
                nResult         = GraphErrors.TRANS_OPENDBFAILED;
            }

            Logger.WriteLine(string.Format("<< Transactions::OpenDBConn, result: {0} exception: {1}", nResult, strRetException));
            return nResult;
        }

        /// <summary>
        /// Get total amount of records 
        /// </summary>
        /// <returns>GraphData count, or the error code of the query</returns>
        public int              CountRecords()
        {
            // The 0 status from a successful query is overwritten with the count. A failed query
            // returns its error code in place of a count.
            int                 nResult = 0;
            DataTable           dtGraphData = new DataTable();
            string              strQuery = string.Empty;

            Logger.WriteLine(">> Transactions::CountRecords ()");

            strQuery            = ("SELECT COUNT(*) AS CNT FROM GraphData;");

            if ((nResult = ExecuteTableQuery(strQuery, ref dtGraphData)) == 0)
            {
                // COUNT(*) yields exactly one row, so Rows[0] exists. Convert.ToInt32 accepts
                // whatever integer type the provider returns for the count.
                nResult         = Convert.ToInt32(dtGraphData.Rows[0]["CNT"]);
            }

            Logger.WriteLine(string.Format("<< Transactions::CountRecords, result: {0}", nResult));
            return nResult;
        }

        /// <summary>
        /// Closes DB connection
        /// </summary>
        public void             CloseDBConn()
        {
            Logger.WriteLine(">> Transactions::CloseDBConn()");

            // There is no try/catch here, so a null connection or a failing Close throws to the
            // caller instead of returning a code.
            if (NMAPI.EDataConnector == NMAPI.EDataConnectors.OleDB) {
                m_objOleDbConnection.Close();
            }
            else
            {
                m_objMySqlConnection.Close();
            }
            
            Logger.WriteLine("<< Transactions::CloseDBConn()");
        }

        #endregion

        public int              GetCheckTypeInformation(string strCheckIDs, ref DataTable dtResults)
        {
            int                 nResult = -1;

            // The join yields one row per matched check. Two checks sharing a type give two rows
            // with the same CheckTypeID. If no ID survives SanitizeIdList, the clause becomes IN
            // (), which SQL does not accept, so the query returns TRANS_EXECQUERYFAILED.
            string strQuery     = string.Format("SELECT CheckTypes.Name, CheckTypes.ID as CheckTypeID, " + 
                                                "CheckTypes.GraphYMin, CheckTypes.GraphYMax, CheckTypes.GraphYLabel " + 
                                                "FROM Checks " + 
                                                "INNER JOIN CheckTypes ON Checks.CheckTypeID = CheckTypes.ID  " + 
                                                "WHERE Checks.ID IN ({0})", SanitizeIdList(strCheckIDs));

            Logger.WriteLine(">> Transactions::GetCheckTypes( .. )");
            Logger.WriteLine(string.Format("Query:[{0}]", strQuery));

            nResult             = ExecuteTableQuery(strQuery, ref dtResults);

            Logger.WriteLine(string.Format("ExecuteTableQuery, result:[{0}]", nResult));
            Logger.WriteLine(string.Format("<< Transactions::GetCheckTypes, result: {0}", nResult));
            return nResult;
        }

        public int              GetChecks(string strCheckIDs, ref DataTable dtResults)
        {
            int                 nResult = -1;

            // IN tests set membership, so a list of 1,1,2 returns the rows for checks 1 and 2 once
            // each. IDs with no matching check are left out without error.
            string strQuery     = string.Format("SELECT Checks.ID, Checks.DisplayName, Checks.Host FROM Checks " + 
                                                "WHERE Checks.ID IN ({0})", SanitizeIdList(strCheckIDs));

            Logger.WriteLine(">> Transactions::GetChecks( .. )");
            Logger.WriteLine(string.Format("Query:[{0}]", strQuery));

            nResult             = ExecuteTableQuery(strQuery, ref dtResults);

            Logger.WriteLine(string.Format("ExecuteTableQuery, result:[{0}]", nResult));
            Logger.WriteLine(string.Format("<< Transactions::GetChecks, result: {0}", nResult));
            return nResult;
        }

        #endregion

        #region Private Methods
        
        /// <summary>
        /// Keeps only the numeric IDs of a comma separated list.
        /// </summary>
        /// <param name="strIDs"></param>
        /// <returns>Comma separated list of IDs</returns>
        private static string   SanitizeIdList(string strIDs)
        {
            // Example: "12, 7,abc,,-3" gives "12,7,-3". int.TryParse allows surrounding spaces, so
            // " 7" is kept. "abc" and the empty entry are dropped, and values outside the Int32
            // range fail to parse and are dropped too. A null or all-invalid input gives an empty
            // string. Writing each value back with ToString means only digits, minus signs and
            // commas reach the query.
            List<string>        lstIDs = new List<string>();

            if (strIDs != null)
            {
                foreach (string strID in strIDs.Split(','))
                {
                    int         nID;
                    if (int.TryParse(strID, out nID))
                    {
                        lstIDs.Add(nID.ToString());
                    }
                }
            }

            return string.Join(",", lstIDs.ToArray());
        }

        /// <summary>
        /// Executes and returns a table based query.
        /// </summary>
        /// <param name="strQuery"></param>
        /// <param name="dtResult"></param>
        /// <returns>0:OK !0:NOK</returns>
        private int             ExecuteTableQuery(string strQuery, ref DataTable dtResult)
        {
            Logger.WriteLine(string.Format(">> Transactions::ExecuteTableQuery()"));

            int                 nResult         = -1;

            OleDbDataAdapter        dataAdapter = new OleDbDataAdapter();
            OleDbCommand            cmd;

            
            MySqlDataAdapter        dataAdapterMySql = new MySqlDataAdapter();
            MySqlCommand            cmdMySql;
            

            // The caller's table is replaced before the query runs, so callers get a new table
            // instead of null, even when the query fails.
            dtResult                            = new DataTable();

            try
            {
                if (NMAPI.EDataConnector == NMAPI.EDataConnectors.OleDB) {
                        cmd                     = new OleDbCommand(strQuery, m_objOleDbConnection);
                        dataAdapter.SelectCommand = cmd;
                        // Fill opens a closed connection for the query and closes it again
                        // afterwards, and leaves an already open connection open.
                        dataAdapter.Fill(dtResult);
                } else {
                        cmdMySql = new MySqlCommand(strQuery, m_objMySqlConnection);
                        dataAdapterMySql.SelectCommand = cmdMySql;
                        dataAdapterMySql.Fill(dtResult);
                }

                nResult             = 0;
            }
            catch (Exception e)
            {
                // Every failure maps to this single code. The exception message goes only to the
                // logs, not to the caller.
                nResult                         = GraphErrors.TRANS_EXECQUERYFAILED;
                Logger.WriteLine(string.Format("Query [{0}] FAILED", strQuery));
                Logger.WriteLine(string.Format("Query [{0}] FAILED", e.Message));
                AxDebugWriter.WriteLine(string.Format("Failed: Query [{0}]\r\nReason: {1}", strQuery, e.Message));
            }

            Logger.WriteLine(string.Format("<< Transactions::ExecuteTableQuery, result: {0}", nResult));
            return nResult;
        }

        #endregion

    }
}

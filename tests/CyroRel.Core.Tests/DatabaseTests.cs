/*
 * Each test instance seeds its own rows over a separate MySqlConnection: check type 91, checks
 * 9101 and 9102, and six GraphData rows. It first deletes those IDs so that every run starts from
 * the same state. The tests then drive Transactions through Initialize, OpenDBConn, a query and
 * CloseDBConn. They compare the results with the seeded values, or with a count read over the
 * separate connection. OwnConnection takes its connection string from NMAPI.GetConnString, so both
 * sides use the same database.
 */
using System.Data;
using System.Linq;
using CyroRel.Core.Data;
using MySql.Data.MySqlClient;
using Xunit;

namespace CyroRel.Core.Tests
{
    /// <summary>
    /// Runs Transactions against the MariaDB database that the settings name, on rows of its own.
    /// </summary>
    public class DatabaseTests : StartedTest
    {
        private readonly Transactions m_objTransactions = new Transactions();

        public DatabaseTests()
        {
            using (MySqlConnection conn = OwnConnection())
            {
                // Deletes child rows before parent rows (GraphData, then Checks, then CheckTypes),
                // which keeps the deletes valid if the tables reference each other.
                Sql(conn, "DELETE FROM GraphData WHERE CheckID IN (9101, 9102)");
                Sql(conn, "DELETE FROM Checks WHERE ID IN (9101, 9102)");
                Sql(conn, "DELETE FROM CheckTypes WHERE ID = 91");
                Sql(conn, "INSERT INTO CheckTypes (ID, Name, GraphYMin, GraphYMax, GraphYLabel) VALUES (@p0, @p1, @p2, @p3, @p4)", 91, "Disk usage", 0, 100, "Percent");
                Sql(conn, "INSERT INTO Checks (ID, DisplayName, Host, CheckTypeID) VALUES (@p0, @p1, @p2, @p3)", 9101, "Disk C", "server1", 91);
                Sql(conn, "INSERT INTO Checks (ID, DisplayName, Host, CheckTypeID) VALUES (@p0, @p1, @p2, @p3)", 9102, "Disk D", "server2", 91);
                // The times are inserted out of order, and 999 lies just below the range queried
                // later, so the range query must both filter and sort. Values are derived from the
                // time: 2000 gives DataVal 20 (integer division) and DataDblVal 2.0.
                foreach (int nTime in new[] { 3000, 1000, 4000, 2000, 999 })
                    Sql(conn, "INSERT INTO GraphData (TimeSecs, CheckID, ResultID, DataVal, DataDblVal) VALUES (@p0, @p1, @p2, @p3, @p4)", nTime, 9101, 1, nTime / 100, nTime / 1000.0);
                // Check 9102 also has a row at time 2000, so the query for 9101 must filter by
                // check.
                Sql(conn, "INSERT INTO GraphData (TimeSecs, CheckID, ResultID, DataVal, DataDblVal) VALUES (@p0, @p1, @p2, @p3, @p4)", 2000, 9102, 2, 0, 0.0);
            }
            // Only Initialize runs here; each test opens and closes the Transactions connection
            // itself.
            Assert.Equal(0, m_objTransactions.Initialize());
        }

        [Fact]
        public void GetChecksReadsTheNumericIdsOfTheList()
        {
            string strException = "";
            Assert.Equal(0, m_objTransactions.OpenDBConn(ref strException));
            DataTable dtChecks = null;
            // The list mixes spaces, a non-numeric entry and a leading zero: "x" is dropped and
            // "09102" still matches ID 9102.
            Assert.Equal(0, m_objTransactions.GetChecks("9101, x,09102", ref dtChecks));
            m_objTransactions.CloseDBConn();

            // The rows are sorted before comparison because the query's row order is not part of
            // the expectation.
            Assert.Equal(new[] { "9101 Disk C server1", "9102 Disk D server2" },
                dtChecks.Rows.Cast<DataRow>().Select(r => string.Format("{0} {1} {2}", r["ID"], r["DisplayName"], r["Host"])).OrderBy(s => s));
        }

        [Fact]
        public void ResultsAndCheckTypesAreRead()
        {
            string strException = "";
            Assert.Equal(0, m_objTransactions.OpenDBConn(ref strException));

            DataTable dtResults = null;
            // The bounds are inclusive: 1000 and 3000 are returned while 999 and 4000 are not, and
            // the rows come back ascending, so Rows[1] is time 2000.
            Assert.Equal(0, m_objTransactions.GetCheckResultsFromTo(9101, 1000, 3000, ref dtResults));
            Assert.Equal(new[] { 1000, 2000, 3000 }, dtResults.Rows.Cast<DataRow>().Select(r => (int)r["TimeSecs"]));
            Assert.Equal(20, dtResults.Rows[1]["DataVal"]);
            Assert.Equal(2.0, dtResults.Rows[1]["DataDblVal"]);

            DataTable dtTypes = null;
            // Two checks of the same type give one type row each, not one row per type.
            Assert.Equal(0, m_objTransactions.GetCheckTypeInformation("9101,9102", ref dtTypes));
            Assert.Equal(2, dtTypes.Rows.Count);
            Assert.All(dtTypes.Rows.Cast<DataRow>(), r => Assert.Equal("Disk usage/91/Percent", string.Format("{0}/{1}/{2}", r["Name"], r["CheckTypeID"], r["GraphYLabel"])));

            DataTable dtYValues = null;
            // GetYValuesCheck takes the check type ID (91), not a check ID.
            Assert.Equal(0, m_objTransactions.GetYValuesCheck(91, ref dtYValues));
            Assert.Equal(100.0, dtYValues.Rows.Cast<DataRow>().Single()["GraphYMax"]);

            // CountRecords counts the whole GraphData table, including rows not seeded here. It is
            // therefore compared with COUNT(*) over the separate connection, and the lower bound
            // covers only the six seeded rows.
            int nCount = m_objTransactions.CountRecords();
            m_objTransactions.CloseDBConn();
            using (MySqlConnection conn = OwnConnection())
                Assert.Equal(System.Convert.ToInt32(new MySqlCommand("SELECT COUNT(*) FROM GraphData", conn).ExecuteScalar()), nCount);
            Assert.True(nCount >= 6);
        }

        [Fact]
        public void FailuresGiveTheirCodes()
        {
            string strException = "";
            Assert.Equal(0, m_objTransactions.OpenDBConn(ref strException));
            DataTable dtChecks = null;
            // A list with no numeric entry fails the query instead of giving an empty table.
            Assert.Equal(GraphErrors.TRANS_EXECQUERYFAILED, m_objTransactions.GetChecks("x, y", ref dtChecks));
            m_objTransactions.CloseDBConn();

            // Inside this block the password setting is "wrong". NMAPI is re-initialised so that a
            // new Transactions picks up the change, and OpenDBConn then reports TRANS_OPENDBFAILED
            // with the server's "Access denied" text.
            using (Settings.Set("ConnectionEPassword", "wrong"))
            {
                Assert.Equal(0, NMAPI.InitializeClass());
                Transactions objTransactions = new Transactions();
                Assert.Equal(0, objTransactions.Initialize());
                Assert.Equal(GraphErrors.TRANS_OPENDBFAILED, objTransactions.OpenDBConn(ref strException));
                Assert.Contains("Access denied", strException);
            }
        }

        /// <summary>
        /// The connection is returned open; callers dispose it with using.
        /// </summary>
        private static MySqlConnection OwnConnection()
        {
            string strConnString = "";
            Assert.Equal(0, NMAPI.GetConnString(ref strConnString));
            MySqlConnection conn = new MySqlConnection(strConnString);
            conn.Open();
            return conn;
        }

        private static void Sql(MySqlConnection conn, string strSql, params object[] aValues)
        {
            using (MySqlCommand cmd = new MySqlCommand(strSql, conn))
            {
                for (int i = 0; i < aValues.Length; i++)
                    cmd.Parameters.AddWithValue("@p" + i, aValues[i]);
                cmd.ExecuteNonQuery();
            }
        }
    }
}

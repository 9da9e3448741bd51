using System.Data;
using CyroRel.Core;
using CyroRel.Core.Data;
using MySql.Data.MySqlClient;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace CyroRel.Core.Tests
{
    public class DatabaseTests
    {
        [Fact]
        public void GetChecksReadsTheChecksOfTheList()
        {
            Assert.Equal(0, NMAPI.InitializeClass());
            string strConnString = "";
            Assert.Equal(0, NMAPI.GetConnString(ref strConnString));
            using (MySqlConnection conn = new MySqlConnection(strConnString))
            {
                conn.Open();
                Sql(conn, "DELETE FROM Checks WHERE ID IN (9101, 9102, 9103)");
                Sql(conn, "INSERT INTO Checks (ID, DisplayName, Host, CheckTypeID) VALUES (@p0, @p1, @p2, @p3)", 9101, "Disk C", "server1", 91);
                Sql(conn, "INSERT INTO Checks (ID, DisplayName, Host, CheckTypeID) VALUES (@p0, @p1, @p2, @p3)", 9102, "Ping", "server2", 91);
            }

            Transactions objTransactions = new Transactions();
            Assert.Equal(0, objTransactions.Initialize());
            string strException = "";
            Assert.Equal(0, objTransactions.OpenDBConn(ref strException));
            DataTable dtChecks = null;
            Assert.Equal(0, objTransactions.GetChecks("9101,9103", ref dtChecks));
            objTransactions.CloseDBConn();

            Assert.Single(dtChecks.Rows);
            Assert.Equal("Disk C", dtChecks.Rows[0]["DisplayName"]);
            Assert.Equal("server1", dtChecks.Rows[0]["Host"]);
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

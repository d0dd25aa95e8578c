/*
 * Checks the static transaction manager against an in-process TDS server stub. One save commits
 * and one rolls back, and only the committed stored-procedure call stays recorded. SaveOrder walks
 * the steps a data layer takes: begin, supply a connection when asked for one, execute, then
 * commit or roll back.
 */
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using ProjectCommon2.Helpers;
using SqlServerStub;
using Xunit;

namespace ProofsAndAlgorithms.Tests.ProjectCommon2
{
    public class TransactionManagerTests
    {
        /// <summary>
        /// A data layer's save: it joins the client transaction, giving it a connection on its first execute.
        /// </summary>
        private static void SaveOrder(string connectionString, string customer, bool commit)
        {
            // Begin alone marks a transaction as open but leaves it waiting for a connection.
            TransactionManager.Begin();
            Assert.True(TransactionManager.IsInTransaction);
            Assert.True(TransactionManager.IsConnectionNeeded);
            SqlConnection connection = new SqlConnection(connectionString);
            connection.Open();
            // The connection is opened before it is handed over; setting it ends the wait and
            // yields a transaction on it.
            TransactionManager.Connection = connection;
            Assert.False(TransactionManager.IsConnectionNeeded);
            Assert.NotNull(TransactionManager.Transaction);
            // A second Begin inside the open transaction keeps the existing connection instead of
            // asking for a new one.
            TransactionManager.Begin();
            Assert.Same(connection, TransactionManager.Connection);

            // The command joins the manager's transaction, so commit or rollback decides whether
            // the insert stays.
            SqlCommand command = new SqlCommand("sp_Pedidos_Insert", TransactionManager.Connection, TransactionManager.Transaction);
            command.CommandType = CommandType.StoredProcedure;
            command.Parameters.AddWithValue("@Cliente", customer);
            command.ExecuteNonQuery();
            if (commit)
                TransactionManager.Commit();
            else
                TransactionManager.Rollback();

            // Commit and rollback both close the connection and end the transaction.
            Assert.Equal(ConnectionState.Closed, connection.State);
            Assert.False(TransactionManager.IsInTransaction);
        }

        [Fact]
        public void CommitKeepsAndRollbackDropsWhatRanInTheTransaction()
        {
            using (TdsServer database = new TdsServer(0))
            {
                // The stub reports the port it listens on, and the connection string is built from
                // it.
                string connectionString = "Data Source=127.0.0.1," + database.Port + ";User ID=ventas;Password=ventas";

                SaveOrder(connectionString, "ana", true);
                SaveOrder(connectionString, "bob", false);

                // Only the committed call is left; the rolled-back insert is gone.
                ProcedureCall row = database.Rows.Single();
                Assert.Equal("sp_Pedidos_Insert", row.Procedure);
                Assert.Equal("ana", row["@Cliente"]);
            }
        }
    }
}

namespace ElraRel.Tests
{
    using System;
    using System.Data.Common;
    using DataTransfer;
    using Npgsql;
    using Xunit;

    /// <summary>
    /// Runs against a real PostgreSQL server: the connection string comes from ELRAREL_TEST_DB.
    /// </summary>
    public class DbToolsTests
    {
        private static NpgsqlConnection NewConnection()
        {
            // Without ELRAREL_TEST_DB the tests fall back to a server on the local machine.
            string connectionString = Environment.GetEnvironmentVariable("ELRAREL_TEST_DB")
                ?? "Host=127.0.0.1;Username=postgres;Password=postgres;Database=postgres";
            return new NpgsqlConnection(connectionString);
        }

        [Fact]
        public void ExecuteSQL_OpensTheConnectionAndReturnsTheRowsAffected()
        {
            using (NpgsqlConnection connection = NewConnection())
            {
                // The connection is handed over unopened, so ExecuteSQL has to open it itself.
                DbTools tools = new DbTools(connection);
                tools.ExecuteSQL("CREATE TEMP TABLE log_entry (message text)", 30, null);

                int affected = tools.ExecuteSQL("INSERT INTO log_entry (message) VALUES (@message)", 30,
                    new DbParameter[] { new NpgsqlParameter("message", "transfer started") });

                Assert.Equal(1, affected);
                // The temp table exists only in this session, so the check must reuse the same
                // connection, which is still open.
                using (NpgsqlCommand read = new NpgsqlCommand("SELECT message FROM log_entry", connection))
                {
                    Assert.Equal("transfer started", read.ExecuteScalar());
                }
            }
        }

        [Fact]
        public void ExecuteSQL_LetsAnInvalidStatementThrow()
        {
            using (NpgsqlConnection connection = NewConnection())
            {
                DbTools tools = new DbTools(connection);

                // ThrowsAny also accepts provider subclasses of DbException.
                Assert.ThrowsAny<DbException>(() => tools.ExecuteSQL("INSERT INTO no_such_table VALUES (1)", 30, null));
            }
        }
    }
}

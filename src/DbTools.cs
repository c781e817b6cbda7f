namespace DataTransfer
{
    using System.Data;
    using System.Data.Common;

    /// <summary>
    /// Runs SQL on the connection it is given. Errors are not caught here: LogToDatabase catches
    /// them itself.
    /// </summary>
    public class DbTools
    {
        private DbConnection m_connection = null;

        public DbTools(DbConnection connection)
        {
            m_connection = connection;
        }

        /// <summary>
        /// Opens the connection when it is closed, runs sql as one command with the given timeout
        /// and parameters (null: none), and returns the number of rows affected.
        /// </summary>
        public int ExecuteSQL(string sql, int timeout, DbParameter[] parameters)
        {
            if (m_connection.State == ConnectionState.Closed)
                m_connection.Open();

            using (DbCommand command = m_connection.CreateCommand())
            {
                command.CommandText = sql;
                command.CommandTimeout = timeout;
                if (parameters != null)
                    command.Parameters.AddRange(parameters);
                return command.ExecuteNonQuery();
            }
        }
    }
}

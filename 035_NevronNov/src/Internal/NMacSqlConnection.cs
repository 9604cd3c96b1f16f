/*
 * Provides a SQL Server connection on top of SqlConnection. Each query creates a short-lived
 * SqlCommand on the already open connection and disposes it when the call returns.
 */
using Nevron.Nov.Data;
using System.Data.Common;
using System.Data.SqlClient;

namespace Nevron.Nov.Internal
{
    class NMacSqlConnection : NMacDbConnection<SqlConnection>
    {
        #region Constructor

        public NMacSqlConnection(string connectionString) : base(connectionString)
        {
        }

		#endregion
		public override void Close()
        {
            m_Connection.Close();
        }

        public override int ExecuteNonQuery(string commandText)
        {
            using (SqlCommand command = new SqlCommand(commandText, m_Connection))
            {
                return command.ExecuteNonQuery();
            }
        }

        public override NDbDataReader ExecuteReader(string query)
        {
            using (SqlCommand command = new SqlCommand(query, m_Connection))
            {
                // The reader outlives the disposed command and stays bound to the connection, so
                // the caller must close it through NDbDataReader.Close.
                return new NMacSqlDataReader<SqlDataReader>(command.ExecuteReader());
            }
        }

        public override object? ExecuteScalar(string query)
        {
            using (SqlCommand command = new SqlCommand(query, m_Connection))
            {
                // Returns the first column of the first row. The result is null when there are no
                // rows and DBNull.Value when that cell is NULL.
                return command.ExecuteScalar();
            }
        }
    
    }
}

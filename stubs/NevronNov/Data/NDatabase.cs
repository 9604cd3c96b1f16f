// Stands in for the database access of Nevron.Nov.Data (connection type, provider, connection, reader, connection string builder) that an integration implements.
using System;

namespace Nevron.Nov.Data
{
    public enum ENDbConnectionType
    {
        SqlServer,
        OleDb,
        Odbc,
        MySql,
    }

    public abstract class NDbDataReader
    {
        public abstract int FieldCount { get; }
        public abstract void Close();
        public abstract string GetFieldName(int ordinal);
        public abstract Type GetFieldType(int ordinal);
        public abstract object GetRowValue(int ordinal);
        public abstract bool Read();
    }

    public abstract class NDbConnection
    {
        public abstract bool IsOpen { get; }
        public abstract NDataTable GetSchema(string collectionName);
        public abstract void Close();
        public abstract int ExecuteNonQuery(string commandText);
        public abstract NDbDataReader ExecuteReader(string query);
        public abstract object ExecuteScalar(string query);
    }

    public abstract class NSqlConnectionStringBuilder
    {
        public abstract string CreateConnectionString();
        public abstract string UserID { get; set; }
        public abstract string Password { get; set; }
        public abstract string DataSource { get; set; }
        public abstract bool IntegratedSecurity { get; set; }
        public abstract string InitialCatalog { get; set; }
    }

    public class NDatabaseProvider_HELPER
    {
        public static NDatabaseProvider_HELPER Instance { get; set; } = new NDatabaseProvider_HELPER();

        public virtual bool CanCreateDataSourceEnumerator(ENDbConnectionType connectionType)
        {
            return false;
        }

        public virtual NDbConnection CreateConnection(ENDbConnectionType type, string connectionString)
        {
            throw new NotSupportedException("Connection type not supported: " + type);
        }

        public virtual NDataTable CreateDataSourceAdapter(object obj)
        {
            return obj as NDataTable;
        }

        public virtual NSqlConnectionStringBuilder CreateConnectionStringBuilder()
        {
            throw new NotSupportedException("No SQL connection string builder is installed.");
        }

        public virtual NDataTable GetDataSources()
        {
            return null;
        }
    }
}

/*
 * Supplies SQL Server as the only database type in this provider. It creates SQL connections and
 * connection-string builders, lists the servers SqlClient can discover, and wraps ADO.NET
 * DataTable results in adapter tables. Other objects go to the base provider.
 */
using Nevron.Nov.Data;
using Nevron.Nov.Mac;
using System;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;

namespace Nevron.Nov.Internal
{
	class NMacDbProvider : NDatabaseProvider_HELPER
    {
        /// <summary>
        /// The new keyword hides the base Instance. NMacDbConnection.GetSchema uses this shared
        /// instance for its adapters.
        /// </summary>
        internal new static readonly NMacDbProvider Instance = new NMacDbProvider();
        public override bool CanCreateDataSourceEnumerator(ENDbConnectionType connectionType)
        {
            if (connectionType == ENDbConnectionType.SqlServer)
                return true;

            return false;
        }

        public override NDbConnection? CreateConnection(ENDbConnectionType type, string connectionString)
        {
            if (type == ENDbConnectionType.SqlServer)
            {
                return new NMacSqlConnection(connectionString);
            }

            // Every connection type other than SqlServer throws here.
            throw new Exception("Connection type not supported: " + type.ToString());
        }

        public override NDataTable? CreateDataSourceAdapter(object? obj)
        {
            if (obj is DataTable)
                return new NCLRDataTableDataTableAdapter((DataTable)obj);

            // Objects that are not a DataTable are handled by the base implementation.
            return base.CreateDataSourceAdapter(obj);
        }

        public override NSqlConnectionStringBuilder CreateConnectionStringBuilder()
        {
            return new NMacSqlConnectionStringBuilder();
        }

        public override NDataTable? GetDataSources()
        {
            SqlClientFactory instance = SqlClientFactory.Instance;
            // When the factory cannot enumerate data sources, the caller gets null rather than an
            // empty table.
            DbDataSourceEnumerator? sourceEnumerator = instance.CanCreateDataSourceEnumerator ? instance.CreateDataSourceEnumerator() : null;
            if (sourceEnumerator == null)
                return null;
            DataTable dataSources = sourceEnumerator.GetDataSources();
            return CreateDataSourceAdapter(dataSources);
        }

    }
}

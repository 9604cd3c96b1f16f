/*
 * Wraps an ADO.NET connection type behind NDbConnection. The constructor creates, configures and
 * opens the connection in one step, and schema results are turned into data tables by the macOS
 * provider.
 */
using Nevron.Nov.Data;
using System;
using System.Data;
using System.Data.Common;

namespace Nevron.Nov.Internal
{
    abstract class NMacDbConnection<ConnectionType> : NDbConnection where ConnectionType : DbConnection, new()
    {
        #region Constructor

        public NMacDbConnection(string connectionString)
        {
            m_Connection = Activator.CreateInstance<ConnectionType>();
            m_Connection.ConnectionString = connectionString;
            // Opening here means that a bad connection string or an unreachable server makes
            // construction throw.
            m_Connection.Open();
        }

        #endregion

        public override bool IsOpen
        {
            get
            {
                // Any state other than Closed counts as open, including Connecting and Broken.
                return m_Connection.State != ConnectionState.Closed;
            }
        }

        public override NDataTable? GetSchema(string collectionName)
        {
            return NMacDbProvider.Instance.CreateDataSourceAdapter(m_Connection.GetSchema(collectionName));
        }

        internal ConnectionType m_Connection;
    }
}

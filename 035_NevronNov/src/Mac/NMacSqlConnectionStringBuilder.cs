/*
 * Builds SQL Server connection strings by passing each property straight to a
 * SqlConnectionStringBuilder. Nothing is cached here, so CreateConnectionString reflects the
 * property values at the moment it is called.
 */
using Nevron.Nov.Data;
using System.Data.SqlClient;

namespace Nevron.Nov.Mac
{
	public class NMacSqlConnectionStringBuilder : NSqlConnectionStringBuilder
	{
		public NMacSqlConnectionStringBuilder()
		{
			m_Builder = new SqlConnectionStringBuilder();
		}

		#region Public Overrides

		public override string CreateConnectionString()
		{
			return m_Builder.ConnectionString;
		}

		public override string UserID
		{
			get
			{
				return m_Builder.UserID;
			}
			set
			{
				m_Builder.UserID = value;
			}
		}

		public override string Password
		{
			get
			{
				return m_Builder.Password;
			}
			set
			{
				m_Builder.Password = value;
			}
		}

		public override string DataSource
		{
			get
			{
				return m_Builder.DataSource;
			}
			set
			{
				m_Builder.DataSource = value;
			}
		}

		public override bool IntegratedSecurity
		{
			get
			{
				return m_Builder.IntegratedSecurity;
			}
			set
			{
				m_Builder.IntegratedSecurity = value;
			}
		}

		public override string InitialCatalog
		{
			get
			{
				return m_Builder.InitialCatalog;
			}
			set
			{
				m_Builder.InitialCatalog = value;
			}
		}

		#endregion

		#region Fields

		/// <summary>
		/// The only store for every setting; values appear in the created string with the builder's
		/// own key names and escaping.
		/// </summary>
		internal SqlConnectionStringBuilder m_Builder;

		#endregion
	}
}

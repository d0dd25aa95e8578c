/*
 * Holds one SQL connection and the transaction begun on it. The first assignment to Connection
 * begins the transaction, so the connection must already be open. Commit or Rollback ends the
 * transaction and closes the connection, after which a new connection can be assigned.
 */
using System.Data.SqlClient;

namespace ProjectCommon2.Helpers
{
	public class TransactionContext
	{
		#region Declarations

		private SqlConnection m_Conn;
		private SqlTransaction m_Trans;

		#endregion

		#region Constructors

		public TransactionContext()
		{
		}

		#endregion

		#region Methods

		public SqlConnection Connection
		{
			get
			{
				return this.m_Conn;
			}
			set
			{
				// Later assignments are ignored while a connection is held.
				if (m_Conn == null)
				{
					m_Conn = value;
					m_Trans = m_Conn.BeginTransaction();
				}
			}
		}

		public SqlTransaction Transaction
		{
			get
			{
				return this.m_Trans;
			}
		}

		public void Commit()
		{
			try 
			{
				if (m_Trans != null)
				{
					m_Trans.Commit();
				}
			}
			finally 
			{ 
				if (this.m_Conn != null)
				{
					m_Conn.Close();
					this.m_Conn = null;
				}
			} 
		}

		public void Rollback()
		{
			try
			{
				if (m_Trans != null)
				{
					m_Trans.Rollback();
				}
			}
			finally
			{
				if (this.m_Conn != null)
				{
					m_Conn.Close();
					this.m_Conn = null;
				}
			}
		}

		#endregion
	}
}

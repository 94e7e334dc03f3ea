using System.Data;
using Mono.Data.Sqlite;

namespace Welririx.Core.Generic.Security
{
    /// <summary>
    /// The database engines a provider can name.
    /// </summary>
    public enum PlatformVendor
    {
        SQLite
    }

    /// <summary>
    /// The store of a user's session: one open SQLite connection, its login and the transaction
    /// that a component began on it.
    /// </summary>
    public class DataProvider
    {
        #region "Private Variables"

        private readonly string m_sConnectionString;
        private readonly string m_sUserName;
        private readonly string m_sPassword;
        private SqliteConnection m_objConnection;
        private IDbTransaction m_objTransaction;
        private string m_sTransactionToken;

        #endregion

        public DataProvider(string p_sConnectionString, string p_sUserName, string p_sPassword)
        {
            m_sConnectionString = p_sConnectionString;
            m_sUserName = p_sUserName;
            m_sPassword = p_sPassword;
        }

        #region "Public Members"

        public string ConnectionString
        {
            get { return m_sConnectionString; }
        }

        public string UserName
        {
            get { return m_sUserName; }
        }

        public string Password
        {
            get { return m_sPassword; }
        }

        public PlatformVendor PlatformVendor
        {
            get { return PlatformVendor.SQLite; }
        }

        /// <summary>
        /// The open connection, opened on first use.
        /// </summary>
        public IDbConnection Connection
        {
            get
            {
                if (m_objConnection == null)
                {
                    m_objConnection = new SqliteConnection(m_sConnectionString);
                    m_objConnection.Open();
                }
                return m_objConnection;
            }
        }

        /// <summary>
        /// A command on the connection, enlisted in the open transaction if there is one.
        /// </summary>
        public IDbCommand CreateCommand(string p_sSql)
        {
            IDbCommand objCommand = Connection.CreateCommand();
            objCommand.CommandText = p_sSql;
            objCommand.Transaction = m_objTransaction;
            return objCommand;
        }

        public Result BeginTransaction(string p_sToken)
        {
            Result result = Result.Success;
            if (m_objTransaction != null)
                result += new Result(this, 2L, ResultSeverity.Error, "A transaction is already open in BeginTransaction().");
            else
            {
                m_objTransaction = Connection.BeginTransaction();
                m_sTransactionToken = p_sToken;
            }
            return result;
        }

        /// <summary>
        /// Commits (or rolls back) the open transaction begun with the same token.
        /// </summary>
        public Result EndTransaction(string p_sToken, bool p_bCommit)
        {
            Result result = Result.Success;
            if (m_objTransaction == null || p_sToken != m_sTransactionToken)
                result += new Result(this, 2L, ResultSeverity.Error, string.Format("No transaction is open for token '{0}' in EndTransaction().", p_sToken));
            else
            {
                if (p_bCommit)
                    m_objTransaction.Commit();
                else
                    m_objTransaction.Rollback();
                m_objTransaction = null;
            }
            return result;
        }

        #endregion
    }
}

using System;
using System.Data;
using Mono.Data.Sqlite;

namespace Welririx.Core.Generic.Security
{
    /// <summary>
    /// The user a component works for: the rights from the UserAccess table and the database
    /// provider of the session.
    /// </summary>
    public class UserInfo
    {
        private readonly string m_sUserName;
        private DataProvider m_objProvider;

        public UserInfo(string p_sUserName)
        {
            m_sUserName = p_sUserName;
        }

        /// <summary>
        /// True when the UserAccess table gives this user the access id.
        /// </summary>
        public bool HasAccess(int p_nAccessId)
        {
            using (IDbCommand objCommand = GetProvider().CreateCommand("SELECT COUNT(*) FROM UserAccess WHERE UserName = @UserName AND AccessId = @AccessId"))
            {
                objCommand.Parameters.Add(new SqliteParameter("@UserName", m_sUserName));
                objCommand.Parameters.Add(new SqliteParameter("@AccessId", p_nAccessId));
                return System.Convert.ToInt32(objCommand.ExecuteScalar()) > 0;
            }
        }

        /// <summary>
        /// The session's provider, built from the settings on first use.
        /// </summary>
        public DataProvider GetProvider()
        {
            if (m_objProvider == null)
                m_objProvider = new DataProvider(ServerApplication.GetSetting("ConnectionString"), ServerApplication.GetSetting("DatabaseUser"), ServerApplication.GetSetting("DatabasePassword"));
            return m_objProvider;
        }
    }
}

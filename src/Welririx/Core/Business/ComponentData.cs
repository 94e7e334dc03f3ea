/*
 * Keeps one component's row as a dictionary of column values and turns it into parameterized
 * statements against the owner's table, keyed by the owner's PrimaryKey. Load fills the dictionary
 * from the stored row. Insert and Update write every column set or loaded so far except the key
 * column. Insert then stores the new rowid back as the owner's PrimaryKey. Database exceptions are
 * caught and returned as error Results with code 2. Table and column names go into the SQL text,
 * while values are passed as parameters. LoadChildren builds a collection of loaded child
 * components for a parent key.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Mono.Data.Sqlite;

namespace Welririx.Core.Business
{
    /// <summary>
    /// The store of a component in one table of the SQLite database, keyed by one integer column.
    /// </summary>
    public class ComponentData : IComponentData
    {
        #region "Private Variables"

        private readonly Component m_objOwner;
        private readonly string m_sTable;
        private readonly string m_sKeyColumn;
        /// <summary>
        /// Case-insensitive keys let "EMail" and "Email" name the same column, whether set by code
        /// or loaded from the reader.
        /// </summary>
        private readonly Dictionary<string, object> m_dicValues = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
        private bool m_bIsLoaded;

        #endregion

        public ComponentData(Component p_objOwner, string p_sTable, string p_sKeyColumn)
        {
            m_objOwner = p_objOwner;
            m_sTable = p_sTable;
            m_sKeyColumn = p_sKeyColumn;
        }

        #region "Public Members"

        /// <summary>
        /// The column's value; null when it was neither loaded nor set.
        /// </summary>
        public object this[string p_sColumn]
        {
            get
            {
                object objValue;
                m_dicValues.TryGetValue(p_sColumn, out objValue);
                // A column that was never loaded or set comes back null through TryGetValue's
                // default, and a loaded database null is also returned as null.
                return objValue == DBNull.Value ? null : objValue;
            }
            // Setting any column, including a new one, adds it to the columns that the next Insert
            // or Update writes.
            set { m_dicValues[p_sColumn] = value; }
        }

        public bool IsLoaded
        {
            get { return m_bIsLoaded; }
        }

        /// <summary>
        /// Loads the row of the owner's primary key; a missing row is a success with no data found.
        /// </summary>
        public Result Load()
        {
            Result result = Result.Success;
            try
            {
                using (IDbCommand objCommand = CreateCommand(string.Format("SELECT * FROM {0} WHERE {1} = @Key", m_sTable, m_sKeyColumn)))
                {
                    objCommand.Parameters.Add(new SqliteParameter("@Key", m_objOwner.PrimaryKey));
                    using (IDataReader objReader = objCommand.ExecuteReader())
                    {
                        // Only the first matching row is read. Loaded values overwrite set ones,
                        // while set columns absent from the row stay. When no row matches,
                        // NoDataFound is added and the loaded flag is left as it was.
                        if (objReader.Read())
                        {
                            for (int i = 0; i < objReader.FieldCount; i++)
                                m_dicValues[objReader.GetName(i)] = objReader.GetValue(i);
                            m_bIsLoaded = true;
                        }
                        else
                            result += Result.NoDataFound;
                    }
                }
            }
            catch (Exception ex)
            {
                // A failing query becomes an error Result with code 2 that carries the exception.
                result += new Result(m_objOwner, 2L, ResultSeverity.Error, string.Format("{0} could not be loaded in Load().", m_sTable), ex);
            }
            return result;
        }

        /// <summary>
        /// Inserts the set columns as a new row and gives the owner its key.
        /// </summary>
        public Result Insert()
        {
            List<string> lstColumns = GetValueColumns();
            // Parameter names follow list positions. For example, columns Subject and Body give
            // "INSERT INTO T (Subject, Body) VALUES (@p0, @p1); SELECT last_insert_rowid();", and
            // Execute binds @p0 and @p1 in the same order.
            string sSql = string.Format("INSERT INTO {0} ({1}) VALUES ({2}); SELECT last_insert_rowid();", m_sTable,
                string.Join(", ", lstColumns), string.Join(", ", lstColumns.Select((c, i) => "@p" + i)));
            // With no columns the statement above would read "() VALUES ()", so DEFAULT VALUES is
            // used instead.
            if (lstColumns.Count == 0)
                sSql = string.Format("INSERT INTO {0} DEFAULT VALUES; SELECT last_insert_rowid();", m_sTable);
            Result result = Execute(sSql, lstColumns, true);
            // After a successful insert the row counts as loaded, even though it was never read
            // back.
            if (result.IsSuccess)
                m_bIsLoaded = true;
            return result;
        }

        public Result Update()
        {
            List<string> lstColumns = GetValueColumns();
            // With Subject and Body set this gives "UPDATE T SET Subject = @p0, Body = @p1 WHERE
            // key = @Key".
            string sSql = string.Format("UPDATE {0} SET {1} WHERE {2} = @Key", m_sTable,
                string.Join(", ", lstColumns.Select((c, i) => c + " = @p" + i)), m_sKeyColumn);
            return Execute(sSql, lstColumns, false);
        }

        public Result Delete()
        {
            // The empty column list means only @Key is bound.
            return Execute(string.Format("DELETE FROM {0} WHERE {1} = @Key", m_sTable, m_sKeyColumn), new List<string>(), false);
        }

        /// <summary>
        /// The components of the rows whose parent column holds the parent key, each loaded, in key
        /// order.
        /// </summary>
        public static ComponentCollection LoadChildren<T>(Component p_objParent, string p_sTable, string p_sKeyColumn, string p_sParentColumn) where T : Component, new()
        {
            List<int> lstKeys = new List<int>();
            // Argument 0 is the table, 1 the key column and 2 the parent column, so keys are
            // selected by parent and returned in ascending order.
            using (IDbCommand objCommand = p_objParent.UserInfo.GetProvider().CreateCommand(string.Format("SELECT {1} FROM {0} WHERE {2} = @Key ORDER BY {1}", p_sTable, p_sKeyColumn, p_sParentColumn)))
            {
                objCommand.Parameters.Add(new SqliteParameter("@Key", p_objParent.PrimaryKey));
                using (IDataReader objReader = objCommand.ExecuteReader())
                {
                    // All keys are read, and the reader closed, before any child runs its own load
                    // query.
                    while (objReader.Read())
                        lstKeys.Add(System.Convert.ToInt32(objReader.GetValue(0)));
                }
            }

            ComponentCollection objChildren = new ComponentCollection { UserInfo = p_objParent.UserInfo };
            foreach (int nKey in lstKeys)
            {
                // Each child shares the parent's user and loads its own row by key.
                T objChild = new T { UserInfo = p_objParent.UserInfo, PrimaryKey = nKey };
                objChild.LoadByKey();
                objChildren.Add(objChild);
            }
            return objChildren;
        }

        #endregion

        /// <summary>
        /// The set columns but the key, which the database gives.
        /// </summary>
        private List<string> GetValueColumns()
        {
            // The key column is left out, so inserts let the database assign it and updates never
            // rewrite it. The comparison is case-insensitive, matching the dictionary.
            return m_dicValues.Keys.Where(c => !c.Equals(m_sKeyColumn, StringComparison.OrdinalIgnoreCase)).ToList();
        }

        private IDbCommand CreateCommand(string p_sSql)
        {
            return m_objOwner.UserInfo.GetProvider().CreateCommand(p_sSql);
        }

        private Result Execute(string p_sSql, List<string> p_lstColumns, bool p_bIsInsert)
        {
            Result result = Result.Success;
            try
            {
                using (IDbCommand objCommand = CreateCommand(p_sSql))
                {
                    // Positions match the SQL built from the same list, and null values are sent
                    // as DBNull.
                    for (int i = 0; i < p_lstColumns.Count; i++)
                        objCommand.Parameters.Add(new SqliteParameter("@p" + i, m_dicValues[p_lstColumns[i]] ?? DBNull.Value));
                    // @Key is always added, although the insert text does not use it.
                    objCommand.Parameters.Add(new SqliteParameter("@Key", m_objOwner.PrimaryKey));
                    // The insert's scalar is the rowid from the trailing SELECT, and it becomes
                    // the owner's key.
                    if (p_bIsInsert)
                        m_objOwner.PrimaryKey = System.Convert.ToInt32(objCommand.ExecuteScalar());
                    else
                        objCommand.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                // The message carries the table name and the exception's own message.
                result += new Result(m_objOwner, 2L, ResultSeverity.Error, string.Format("{0} could not be saved: {1}", m_sTable, ex.Message), ex);
            }
            return result;
        }
    }
}

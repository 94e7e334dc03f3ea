using System;
using System.Collections.Generic;
using System.Text;

namespace Welririx.Core
{
    /// <summary>
    /// Severity of a result entry, from the least to the most severe.
    /// </summary>
    public enum ResultSeverity
    {
        Debug,
        Warning,
        Error,
        Critical
    }

    /// <summary>
    /// Outcome of an operation: the entries gathered from every step, each with its source, code,
    /// severity, message and exception.
    /// </summary>
    public class Result
    {
        #region "Private Variables"

        private readonly List<ResultEntry> m_lstEntries = new List<ResultEntry>();
        private bool m_bIsNoDataFound;

        private class ResultEntry
        {
            public object Source;
            public long Code;
            public ResultSeverity Severity;
            public string Message;
            public Exception Exception;
        }

        #endregion

        #region "Constructor"

        private Result()
        {
        }

        public Result(object p_objSource, long p_nCode, ResultSeverity p_eSeverity, string p_sMessage, Exception p_objException = null)
        {
            m_lstEntries.Add(new ResultEntry { Source = p_objSource, Code = p_nCode, Severity = p_eSeverity, Message = p_sMessage, Exception = p_objException });
        }

        public Result(object p_objSource, long p_nCode, ResultSeverity p_eSeverity, Exception p_objException)
            : this(p_objSource, p_nCode, p_eSeverity, p_objException == null ? NullDefault.StringDefault : p_objException.Message, p_objException)
        {
        }

        public Result(long p_nCode, ResultSeverity p_eSeverity, string p_sMessage, Exception p_objException = null)
            : this(null, p_nCode, p_eSeverity, p_sMessage, p_objException)
        {
        }

        #endregion

        #region "Public Members"

        /// <summary>
        /// A fresh success, with no entry.
        /// </summary>
        public static Result Success
        {
            get { return new Result(); }
        }

        /// <summary>
        /// A success of a load that found no row.
        /// </summary>
        public static Result NoDataFound
        {
            get { return new Result { m_bIsNoDataFound = true }; }
        }

        public static Result operator +(Result p_objLeft, Result p_objRight)
        {
            Result result = new Result();
            foreach (Result objPart in new[] { p_objLeft, p_objRight })
            {
                if (objPart != null)
                {
                    result.m_lstEntries.AddRange(objPart.m_lstEntries);
                    result.m_bIsNoDataFound |= objPart.m_bIsNoDataFound;
                }
            }
            return result;
        }

        /// <summary>
        /// True when no entry is at Warning or above.
        /// </summary>
        public bool IsSuccess
        {
            get { return !m_lstEntries.Exists(e => e.Severity >= ResultSeverity.Warning); }
        }

        /// <summary>
        /// True when an entry is at Error or above.
        /// </summary>
        public bool HasFailed
        {
            get { return m_lstEntries.Exists(e => e.Severity >= ResultSeverity.Error); }
        }

        public bool IsNoDataFound
        {
            get { return m_bIsNoDataFound; }
        }

        /// <summary>
        /// The first exception that an entry carries, or null.
        /// </summary>
        public Exception Exception
        {
            get
            {
                ResultEntry objEntry = m_lstEntries.Find(e => e.Exception != null);
                return objEntry == null ? null : objEntry.Exception;
            }
        }

        /// <summary>
        /// One line per entry: severity, code and message.
        /// </summary>
        public override string ToString()
        {
            StringBuilder sbText = new StringBuilder();
            foreach (ResultEntry objEntry in m_lstEntries)
            {
                sbText.AppendLine(string.Format("{0} {1}: {2}", objEntry.Severity, objEntry.Code, objEntry.Message));
            }
            return sbText.ToString();
        }

        #endregion
    }
}

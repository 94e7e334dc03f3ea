// STAND-IN: not the Crystal Reports runtime, which no package serves. A small replacement of the
// CrystalDecisions.Shared types that Welririx calls, written from those calls. See README.md.
using System;
using System.Collections;
using System.Collections.Generic;

namespace CrystalDecisions.Shared
{
    public enum ExportFormatType { PortableDocFormat, WordForWindows, HTML40, Text }

    public enum ParameterValueKind { NumberParameter, CurrencyParameter, BooleanParameter, DateParameter, StringParameter, DateTimeParameter, TimeParameter }

    public enum DiscreteOrRangeKind { DiscreteValue, RangeValue }

    public enum ParameterType { ReportParameter }

    public enum RangeBoundType { NoBound, BoundInclusive }

    public enum ReportObjectKind { SubreportObject }

    /// <summary>
    /// A value given to a parameter field.
    /// </summary>
    public abstract class ParameterValue
    {
    }

    public class ParameterDiscreteValue : ParameterValue
    {
        public object Value { get; set; }

        public override string ToString()
        {
            return Convert.ToString(Value);
        }
    }

    public class ParameterRangeValue : ParameterValue
    {
        public object StartValue { get; set; }
        public object EndValue { get; set; }
        public RangeBoundType LowerBoundType { get; set; } = RangeBoundType.BoundInclusive;
        public RangeBoundType UpperBoundType { get; set; } = RangeBoundType.BoundInclusive;

        public override string ToString()
        {
            return Convert.ToString(StartValue) + " to " + Convert.ToString(EndValue);
        }
    }

    public class ParameterValues : IEnumerable
    {
        private readonly List<ParameterValue> m_lstValues = new List<ParameterValue>();

        public int Count { get { return m_lstValues.Count; } }

        public void Add(ParameterValue p_objValue)
        {
            m_lstValues.Add(p_objValue);
        }

        public void Clear()
        {
            m_lstValues.Clear();
        }

        public IEnumerator GetEnumerator()
        {
            return m_lstValues.GetEnumerator();
        }
    }

    public class NameValuePair2
    {
        public NameValuePair2(string p_sName, object p_objValue)
        {
            Name = p_sName;
            Value = p_objValue;
        }

        public string Name { get; private set; }
        public object Value { get; private set; }
    }

    public class NameValuePairs2 : List<NameValuePair2>
    {
        /// <summary>
        /// The pair of that name, or null.
        /// </summary>
        public NameValuePair2 LookupNameValuePair(string p_sName)
        {
            return Find(p => p.Name == p_sName);
        }
    }

    public class DbConnectionAttributes
    {
        public NameValuePairs2 Collection { get; } = new NameValuePairs2();
    }

    public class ConnectionInfo
    {
        public string ServerName { get; set; }
        public string DatabaseName { get; set; }
        public string UserID { get; set; }
        public string Password { get; set; }
        public DbConnectionAttributes Attributes { get; set; } = new DbConnectionAttributes();
    }

    public class TableLogOnInfo
    {
        public ConnectionInfo ConnectionInfo { get; set; }
    }

    /// <summary>
    /// A request for a report: the user asking and the parameter values asked for.
    /// </summary>
    public class RequestContext
    {
        public RequestContext(string p_sUserName, string p_sParameters)
        {
            UserName = p_sUserName;
            Parameters = p_sParameters;
        }

        public string UserName { get; private set; }
        public string Parameters { get; private set; }

        /// <summary>
        /// The cache key of a report for the request: type, name and parameter values, and the
        /// user unless the report shares one database logon among users.
        /// </summary>
        public static string BuildCompleteCacheKey(RequestContext p_objRequest, string p_sReportName, Type p_objReportType, bool p_bShareDBLogonInfo)
        {
            string sKey = p_objReportType.FullName + "|" + p_sReportName + "|" + p_objRequest.Parameters;
            return p_bShareDBLogonInfo ? sKey : sKey + "|" + p_objRequest.UserName;
        }
    }
}

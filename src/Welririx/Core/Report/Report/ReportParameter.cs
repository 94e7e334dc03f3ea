using System.Collections;
using System.Collections.Generic;

namespace Welririx.Core.Report.Report
{
    /// <summary>
    /// A parameter of a server report and the values it is given.
    /// </summary>
    public class ReportParameter
    {
        private readonly List<string> m_lstValues = new List<string>();

        public ReportParameter(string p_sName)
        {
            Name = p_sName;
        }

        public string Name { get; private set; }

        public List<string> Values
        {
            get { return m_lstValues; }
        }

        /// <summary>
        /// Whether the parameter holds what the report needs to run.
        /// </summary>
        public bool IsValueSatified { get; set; }
    }

    /// <summary>
    /// The parameters of a server report.
    /// </summary>
    public class ReportParameterCollection : IEnumerable
    {
        private readonly List<ReportParameter> m_lstParameters = new List<ReportParameter>();

        public void Add(ReportParameter p_objParameter)
        {
            m_lstParameters.Add(p_objParameter);
        }

        /// <summary>
        /// Gives each parameter of this collection the values of the parameter of the same name
        /// (ignoring case) in the other; names this collection lacks are left out.
        /// </summary>
        public void MergeReportParameters(ReportParameterCollection p_objParameters)
        {
            foreach (ReportParameter objParameter in m_lstParameters)
            {
                ReportParameter objOther = p_objParameters.m_lstParameters.Find(p => string.Equals(p.Name, objParameter.Name, System.StringComparison.OrdinalIgnoreCase));
                if (objOther != null)
                {
                    objParameter.Values.Clear();
                    objParameter.Values.AddRange(objOther.Values);
                }
            }
        }

        public IEnumerator GetEnumerator()
        {
            return m_lstParameters.GetEnumerator();
        }
    }
}

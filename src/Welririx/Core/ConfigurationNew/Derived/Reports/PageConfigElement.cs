using System;
using System.Collections.Generic;
using System.Xml;

namespace Welririx.Core.ConfigurationNew.Derived.Reports
{
    /// <summary>
    /// A page of an applet and the reports it lists.
    /// </summary>
    public class PageConfigElement
    {
        private readonly List<ReportConfigElement> m_lstReports = new List<ReportConfigElement>();

        internal PageConfigElement(XmlElement p_xmlPage)
        {
            AppletMoniker = p_xmlPage.GetAttribute("AppletMoniker");
            PageName = p_xmlPage.GetAttribute("PageName");
            foreach (XmlElement xmlReport in p_xmlPage.SelectNodes("Report"))
                m_lstReports.Add(new ReportConfigElement(xmlReport));
        }

        public string AppletMoniker { get; private set; }

        public string PageName { get; private set; }

        public IEnumerable<ReportConfigElement> Reports
        {
            get { return m_lstReports; }
        }

        /// <summary>
        /// The report of that ReportId, matched without regard to case; null when there is none.
        /// </summary>
        public ReportConfigElement GetReport(string p_sReportId)
        {
            return m_lstReports.Find(r => r.ReportId.Equals(p_sReportId, StringComparison.OrdinalIgnoreCase));
        }
    }
}

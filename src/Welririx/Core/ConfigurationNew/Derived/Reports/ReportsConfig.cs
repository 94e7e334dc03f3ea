using System;
using System.Collections.Generic;
using System.Xml;

namespace Welririx.Core.ConfigurationNew.Derived.Reports
{
    /// <summary>
    /// Reports.config: the report export settings and the reports of each applet page.
    /// </summary>
    public class ReportsConfig
    {
        private readonly XmlDocument m_xmlDocument;
        private readonly ReportsConfigSection m_objConfig;

        /// <summary>
        /// Reads Reports.config from the file.
        /// </summary>
        public ReportsConfig(string p_sFileAndPath)
        {
            XmlDocument xmlDocument = null;
            Result result = XmlUtils.LoadXMLDomFromFile(p_sFileAndPath, ref xmlDocument);
            if (!result.IsSuccess)
                throw new InvalidOperationException(result.ToString(), result.Exception);
            m_xmlDocument = xmlDocument;
            m_objConfig = new ReportsConfigSection(xmlDocument.DocumentElement);
        }

        private ReportsConfig(XmlDocument p_xmlDocument)
        {
            m_xmlDocument = p_xmlDocument;
            m_objConfig = new ReportsConfigSection(p_xmlDocument.DocumentElement);
        }

        public ReportsConfigSection Config
        {
            get { return m_objConfig; }
        }

        /// <summary>
        /// A copy of the configuration that can be changed without touching this one.
        /// </summary>
        public ReportsConfig CreateWritableClone()
        {
            return new ReportsConfig((XmlDocument)m_xmlDocument.Clone());
        }
    }

    /// <summary>
    /// The root element of Reports.config.
    /// </summary>
    public class ReportsConfigSection
    {
        private readonly List<PageConfigElement> m_lstPages = new List<PageConfigElement>();

        internal ReportsConfigSection(XmlElement p_xmlRoot)
        {
            ReportFileExportPath = p_xmlRoot.GetAttribute("ReportFileExportPath");
            DefaultBaseFilePath = p_xmlRoot.GetAttribute("DefaultBaseFilePath");
            foreach (XmlElement xmlPage in p_xmlRoot.SelectNodes("Page"))
                m_lstPages.Add(new PageConfigElement(xmlPage));
        }

        public string ReportFileExportPath { get; private set; }

        public string DefaultBaseFilePath { get; private set; }

        public IEnumerable<PageConfigElement> Pages
        {
            get { return m_lstPages; }
        }

        /// <summary>
        /// The page of the applet, matched without regard to case; null when there is none.
        /// </summary>
        public PageConfigElement GetPage(string p_sAppletMoniker, string p_sPageName)
        {
            return m_lstPages.Find(p => p.AppletMoniker.Equals(p_sAppletMoniker, StringComparison.OrdinalIgnoreCase)
                && p.PageName.Equals(p_sPageName, StringComparison.OrdinalIgnoreCase));
        }
    }
}

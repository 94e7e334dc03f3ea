/*
 * Reads one report definition from its Report XML element. The element is kept, and each property
 * reads its attribute on every get, so changes to the element show through and an absent attribute
 * reads as "". Only the ComponentParameter children are copied, once, into a list when the object
 * is built. The two enums name the report types and the keyword output formats, and ReportType
 * parses into the first of them. GetBool gives the flag properties one shared parse rule.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace Welririx.Core.ConfigurationNew.Derived.Reports
{
    public enum ReportType
    {
        /// <summary>
        /// General is the first member, so it is the value ReportType returns when parsing fails.
        /// </summary>
        General,
        Keyword,
        CrystalEmbedded,
        SSRS
    }

    public enum KeywordReportOutput
    {
        XML,
        WordXML,
        HTML,
        RTF
    }

    /// <summary>
    /// A report definition: one Report element, its attributes named as the properties. Strings
    /// left out are "".
    /// </summary>
    public class ReportConfigElement
    {
        private readonly List<ComponentParameterConfigElement> m_lstComponentParameters = new List<ComponentParameterConfigElement>();
        /// <summary>
        /// The attributes are read from this element on each get rather than copied.
        /// </summary>
        private readonly XmlElement m_xmlReport;

        /// <summary>
        /// An empty definition.
        /// </summary>
        public ReportConfigElement()
            : this(new XmlDocument().CreateElement("Report"))
        {
        }

        internal ReportConfigElement(XmlElement p_xmlReport)
        {
            m_xmlReport = p_xmlReport;
            // Only direct ComponentParameter children are read, in document order. A missing
            // attribute gives "".
            foreach (XmlElement xmlParameter in p_xmlReport.SelectNodes("ComponentParameter"))
                m_lstComponentParameters.Add(new ComponentParameterConfigElement(xmlParameter.GetAttribute("ComponentListId"), xmlParameter.GetAttribute("Name")));
        }

        public string UniqueId { get { return m_xmlReport.GetAttribute("UniqueId"); } }

        public string ReportId { get { return m_xmlReport.GetAttribute("ReportId"); } }

        /// <summary>
        /// The attribute text goes through Converter.CastToInt, so a missing or non-numeric value
        /// gives whatever that conversion returns.
        /// </summary>
        public int AccessId { get { return Converter.CastToInt(m_xmlReport.GetAttribute("AccessId")); } }

        public ReportType ReportType
        {
            get
            {
                ReportType eReportType;
                // Parsing ignores case, so "keyword" gives Keyword. A numeric string such as "3"
                // gives SSRS. A missing or unknown name leaves the out value at its default,
                // General.
                Enum.TryParse(m_xmlReport.GetAttribute("ReportType"), true, out eReportType);
                return eReportType;
            }
        }

        public string EmailDeliveryMethod { get { return m_xmlReport.GetAttribute("EmailDeliveryMethod"); } }

        public string AttachmentCatalog { get { return m_xmlReport.GetAttribute("AttachmentCatalog"); } }

        public string AttachmentComponent { get { return m_xmlReport.GetAttribute("AttachmentComponent"); } }

        public string EmailComponent { get { return m_xmlReport.GetAttribute("EmailComponent"); } }

        public bool IsForLookupOnly { get { return GetBool("IsForLookupOnly"); } }

        public string DisplayText { get { return m_xmlReport.GetAttribute("DisplayText"); } }

        /// <summary>
        /// PDF, WordDocument, HTML, CrystalReport or Text.
        /// </summary>
        public string ReportOutput { get { return m_xmlReport.GetAttribute("ReportOutput"); } }

        /// <summary>
        /// A name of the KeywordReportOutput enum.
        /// </summary>
        public string KeywordReportOutput { get { return m_xmlReport.GetAttribute("KeywordReportOutput"); } }

        public string KeywordTemplateFilePath { get { return m_xmlReport.GetAttribute("KeywordTemplateFilePath"); } }

        public string KeywordXSLTFilePath { get { return m_xmlReport.GetAttribute("KeywordXSLTFilePath"); } }

        public IEnumerable<ComponentParameterConfigElement> ComponentParameters
        {
            get { return m_lstComponentParameters; }
        }

        public bool UsesDefaultPath { get { return GetBool("UsesDefaultPath"); } }

        public string FileBasePath { get { return m_xmlReport.GetAttribute("FileBasePath"); } }

        public string Filename { get { return m_xmlReport.GetAttribute("Filename"); } }

        private bool GetBool(string p_sAttribute)
        {
            // Only "true", in any case and with surrounding whitespace trimmed, counts: " TRUE "
            // is true, while "1", "yes" or a missing attribute is false.
            return m_xmlReport.GetAttribute(p_sAttribute).Trim().Equals("true", StringComparison.OrdinalIgnoreCase);
        }
    }

    /// <summary>
    /// A report parameter taken from a property of the business object.
    /// </summary>
    public class ComponentParameterConfigElement
    {
        internal ComponentParameterConfigElement(string p_sComponentListId, string p_sName)
        {
            // Both values come straight from the ComponentParameter element's attributes.
            ComponentListId = p_sComponentListId;
            Name = p_sName;
        }

        /// <summary>
        /// The property of the business object that gives the value.
        /// </summary>
        public string ComponentListId { get; private set; }

        /// <summary>
        /// The report parameter's name.
        /// </summary>
        public string Name { get; private set; }
    }
}

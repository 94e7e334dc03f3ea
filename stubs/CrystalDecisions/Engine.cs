// STAND-IN: not the Crystal Reports runtime, which no package serves. A small replacement of the
// CrystalDecisions.CrystalReports.Engine types that Welririx calls, written from those calls. It
// reads a plain XML report definition (see example/Reports/ContactCard.rpt):
//   <Report>
//     <Parameter Name="..." ValueKind="StringParameter" RangeKind="DiscreteValue"/>
//     <Table Location="db.dbo.Contact" QE_DatabaseType="OLE DB (ADO)"><QE_LogonProperties Provider="SQLOLEDB"/></Table>
//     <Subreport Name="...">(a Report's content)</Subreport>
//     <Text>text naming parameters as {?Name}</Text>
//   </Report>
// and exports the text with the values set; the export formats differ only in file extension.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using CrystalDecisions.Shared;

namespace CrystalDecisions.CrystalReports.Engine
{
    public class ReportDocument : System.ComponentModel.Component
    {
        private readonly DataDefinition m_objDataDefinition = new DataDefinition();
        private readonly ReportDefinition m_objReportDefinition = new ReportDefinition();
        private readonly Database m_objDatabase = new Database();
        private readonly Dictionary<string, XmlElement> m_dicSubreports = new Dictionary<string, XmlElement>();
        private string m_sText = "";

        public DataDefinition DataDefinition { get { return m_objDataDefinition; } }
        public ReportDefinition ReportDefinition { get { return m_objReportDefinition; } }
        public Database Database { get { return m_objDatabase; } }

        /// <summary>
        /// Reads the report definition file.
        /// </summary>
        public void Load(string p_sFileName)
        {
            XmlDocument xmlDocument = new XmlDocument();
            xmlDocument.Load(p_sFileName);
            Read(xmlDocument.DocumentElement);
        }

        public void SetParameterValue(string p_sName, object p_objValue)
        {
            ParameterFieldDefinition objField = m_objDataDefinition.ParameterFields.First(f => f.ParameterFieldName == p_sName);
            objField.CurrentValues.Clear();
            if (p_objValue is ParameterValues)
            {
                foreach (ParameterValue objValue in (ParameterValues)p_objValue)
                    objField.CurrentValues.Add(objValue);
            }
            else
                objField.CurrentValues.Add(p_objValue as ParameterValue ?? new ParameterDiscreteValue { Value = p_objValue });
        }

        public ReportDocument OpenSubreport(string p_sName)
        {
            ReportDocument objSubreport = new ReportDocument();
            objSubreport.Read(m_dicSubreports[p_sName]);
            return objSubreport;
        }

        /// <summary>
        /// Writes the report's text, each {?Name} replaced by that parameter's values.
        /// </summary>
        public void ExportToDisk(ExportFormatType p_eFormat, string p_sFileName)
        {
            // The format is ignored and the text is written as is, unlike Crystal Reports, which
            // renders the report in the requested format such as PDF or Word.
            string sText = m_sText;
            foreach (ParameterFieldDefinition objField in m_objDataDefinition.ParameterFields)
                sText = sText.Replace("{?" + objField.ParameterFieldName + "}", string.Join(", ", objField.CurrentValues.Cast<ParameterValue>()));
            File.WriteAllText(p_sFileName, sText);
        }

        /// <summary>
        /// Close does nothing in this stub, unlike Crystal Reports, where it closes the loaded
        /// report and releases what it holds.
        /// </summary>
        public void Close()
        {
        }

        private void Read(XmlElement p_xmlReport)
        {
            foreach (XmlElement xmlElement in p_xmlReport.ChildNodes.OfType<XmlElement>())
            {
                switch (xmlElement.Name)
                {
                    case "Parameter":
                        m_objDataDefinition.ParameterFields.Add(new ParameterFieldDefinition(xmlElement.GetAttribute("Name"),
                            (ParameterValueKind)Enum.Parse(typeof(ParameterValueKind), xmlElement.GetAttribute("ValueKind")),
                            xmlElement.GetAttribute("RangeKind") == "RangeValue" ? DiscreteOrRangeKind.RangeValue : DiscreteOrRangeKind.DiscreteValue));
                        break;
                    case "Table":
                        m_objDatabase.Tables.Add(new Table(xmlElement));
                        break;
                    case "Subreport":
                        m_dicSubreports[xmlElement.GetAttribute("Name")] = xmlElement;
                        m_objReportDefinition.ReportObjects.Add(new SubreportObject(xmlElement.GetAttribute("Name")));
                        break;
                    case "Text":
                        m_sText += xmlElement.InnerText;
                        break;
                }
            }
        }
    }

    public class DataDefinition
    {
        public List<ParameterFieldDefinition> ParameterFields { get; } = new List<ParameterFieldDefinition>();
    }

    public class ParameterFieldDefinition
    {
        internal ParameterFieldDefinition(string p_sName, ParameterValueKind p_eValueKind, DiscreteOrRangeKind p_eRangeKind)
        {
            ParameterFieldName = p_sName;
            ParameterValueKind = p_eValueKind;
            DiscreteOrRangeKind = p_eRangeKind;
        }

        public string ParameterFieldName { get; private set; }
        public ParameterValueKind ParameterValueKind { get; private set; }
        public DiscreteOrRangeKind DiscreteOrRangeKind { get; private set; }
        /// <summary>
        /// Always ReportParameter in this stub, unlike Crystal Reports, where a field can also be a
        /// stored procedure parameter.
        /// </summary>
        public ParameterType ParameterType { get { return ParameterType.ReportParameter; } }
        public ParameterValues CurrentValues { get; } = new ParameterValues();
    }

    public class ReportDefinition
    {
        public List<ReportObject> ReportObjects { get; } = new List<ReportObject>();
    }

    public abstract class ReportObject
    {
        public abstract ReportObjectKind Kind { get; }
    }

    public class SubreportObject : ReportObject
    {
        internal SubreportObject(string p_sName)
        {
            SubreportName = p_sName;
        }

        public string SubreportName { get; private set; }
        public override ReportObjectKind Kind { get { return ReportObjectKind.SubreportObject; } }
    }

    public class Database
    {
        public Tables Tables { get; } = new Tables();
    }

    public class Tables : List<Table>
    {
    }

    /// <summary>
    /// A table of the report, with the logon it was saved with: its attributes, and
    /// QE_LogonProperties as a set of attributes of its own.
    /// </summary>
    public class Table
    {
        private ConnectionInfo m_objConnectionInfo = new ConnectionInfo();

        internal Table(XmlElement p_xmlTable)
        {
            Location = p_xmlTable.GetAttribute("Location");
            foreach (XmlAttribute xmlAttribute in p_xmlTable.Attributes)
                m_objConnectionInfo.Attributes.Collection.Add(new NameValuePair2(xmlAttribute.Name, xmlAttribute.Value));
            foreach (XmlElement xmlLogon in p_xmlTable.SelectNodes("QE_LogonProperties"))
            {
                DbConnectionAttributes objLogonProperties = new DbConnectionAttributes();
                foreach (XmlAttribute xmlAttribute in xmlLogon.Attributes)
                    objLogonProperties.Collection.Add(new NameValuePair2(xmlAttribute.Name, xmlAttribute.Value));
                m_objConnectionInfo.Attributes.Collection.Add(new NameValuePair2("QE_LogonProperties", objLogonProperties));
            }
        }

        public string Location { get; set; }

        /// <summary>
        /// A copy: changes take effect through ApplyLogOnInfo.
        /// </summary>
        public TableLogOnInfo LogOnInfo
        {
            get { return new TableLogOnInfo { ConnectionInfo = m_objConnectionInfo }; }
        }

        public void ApplyLogOnInfo(TableLogOnInfo p_objLogOnInfo)
        {
            m_objConnectionInfo = p_objLogOnInfo.ConnectionInfo;
        }
    }
}

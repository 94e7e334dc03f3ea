// STAND-IN: not a Reporting Services report server, which cannot be had here. It reads a report's
// .rdl, lists its report parameters, and renders its text boxes, one a line, with the parameter
// values filled in. A text box value is literal text, or an expression "=" joining with & string
// literals and Parameters!Name.Value. See README.md.
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;

namespace ReportServer
{
    public class ReportRenderer
    {
        private readonly XmlDocument m_xmlReport = new XmlDocument();
        private readonly Dictionary<string, string> m_dicValues = new Dictionary<string, string>();

        public ReportRenderer(string p_sRdlFile)
        {
            m_xmlReport.Load(p_sRdlFile);
        }

        public IList<string> ParameterNames
        {
            get
            {
                return m_xmlReport.SelectNodes("//*[local-name()='ReportParameter']/@Name").Cast<XmlNode>().Select(n => n.Value).ToList();
            }
        }

        public void SetParameterValues(string p_sName, IEnumerable<string> p_lstValues)
        {
            m_dicValues[p_sName] = string.Join(", ", p_lstValues);
        }

        public string Render()
        {
            StringBuilder sbText = new StringBuilder();
            foreach (XmlNode xmlTextbox in m_xmlReport.SelectNodes("//*[local-name()='Textbox']"))
            {
                foreach (XmlNode xmlValue in xmlTextbox.SelectNodes(".//*[local-name()='Value']"))
                    sbText.Append(Evaluate(xmlValue.InnerText.Trim()));
                sbText.AppendLine();
            }
            return sbText.ToString();
        }

        private string Evaluate(string p_sValue)
        {
            if (!p_sValue.StartsWith("="))
                return p_sValue;
            StringBuilder sbText = new StringBuilder();
            foreach (string sPart in p_sValue.Substring(1).Split('&').Select(p => p.Trim()))
            {
                Match objParameter = Regex.Match(sPart, @"^Parameters!(\w+)\.Value$");
                string sValue;
                if (objParameter.Success)
                    sbText.Append(m_dicValues.TryGetValue(objParameter.Groups[1].Value, out sValue) ? sValue : "");
                else if (sPart.Length >= 2 && sPart.StartsWith("\"") && sPart.EndsWith("\""))
                    sbText.Append(sPart.Substring(1, sPart.Length - 2).Replace("\"\"", "\""));
                else
                    sbText.Append(sPart);
            }
            return sbText.ToString();
        }
    }
}

using System.IO;
using ReportServer;
using Welririx.Core.ConfigurationNew.Derived.Reports;
using Welririx.Core.Correspondence;
using Welririx.Core.Generic.Security;
using Welririx.Core.Report.Report;

namespace Welririx.Core.Report.Management
{
    /// <summary>
    /// Where a rendered server report goes.
    /// </summary>
    public enum Destinations
    {
        FileSystem
    }

    /// <summary>
    /// Runs a Reports.config SSRS report on the report server: its .rdl (under FileBasePath, or
    /// DefaultBaseFilePath when UsesDefaultPath) with the parameters it lists.
    /// </summary>
    public class ConfigReportEngine
    {
        #region "Private Variables"

        private readonly ReportConfigElement m_objReportConfig;
        private readonly ReportRenderer m_objRenderer;
        private readonly ReportParameterCollection m_objParameters = new ReportParameterCollection();

        #endregion

        public ConfigReportEngine(UserInfo p_objUserInfo, ReportConfigElement p_objReportConfig, Destinations p_eDestination)
        {
            m_objReportConfig = p_objReportConfig;
            string sBasePath = p_objReportConfig.UsesDefaultPath ? ServerApplication.ReportsConfig.Config.DefaultBaseFilePath : p_objReportConfig.FileBasePath;
            m_objRenderer = new ReportRenderer(Path.Combine(sBasePath, p_objReportConfig.Filename));
            foreach (string sName in m_objRenderer.ParameterNames)
                m_objParameters.Add(new ReportParameter(sName));
        }

        #region "Public Members"

        /// <summary>
        /// The report's parameters, as the .rdl lists them.
        /// </summary>
        public ReportParameterCollection Parameters
        {
            get { return m_objParameters; }
        }

        public bool IsReportParametersSatisfied
        {
            get
            {
                foreach (ReportParameter objParameter in m_objParameters)
                {
                    if (!objParameter.IsValueSatified)
                        return false;
                }
                return true;
            }
        }

        /// <summary>
        /// Hands the parameter values to the report server.
        /// </summary>
        public void ApplyReportSettings()
        {
            foreach (ReportParameter objParameter in m_objParameters)
                m_objRenderer.SetParameterValues(objParameter.Name, objParameter.Values);
        }

        /// <summary>
        /// Renders the report into a new file under ReportFileExportPath, with the extension of the
        /// report's output, and returns its path.
        /// </summary>
        public string ExportToFile()
        {
            string sExtension;
            switch (m_objReportConfig.ReportOutput.ToUpper())
            {
                case "PDF": sExtension = ".pdf"; break;
                case "WORDDOCUMENT": sExtension = ".doc"; break;
                case "TEXT": sExtension = ".txt"; break;
                default: sExtension = ".htm"; break;
            }
            string sFileAndPath = CorrespondenceUtility.GetUniqueTimeStampedFileNameAndPath(ServerApplication.ReportsConfig.Config.ReportFileExportPath, m_objReportConfig.DisplayText.Replace(" ", "_"), sExtension);
            File.WriteAllText(sFileAndPath, m_objRenderer.Render());
            return sFileAndPath;
        }

        #endregion
    }
}

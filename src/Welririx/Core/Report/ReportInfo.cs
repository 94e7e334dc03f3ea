/*
 * Holds the settings for one report run as plain get/set properties: title, report file name, a
 * session identifier, a dictionary of report parameters, and the database connection details
 * (name, server, login, password and vendor). No property checks its value, and the parameter
 * dictionary stays null until a caller assigns one.
 */
using System.Collections;
namespace Welririx.Core.Report
{
	/// <summary>
	/// Container class for reporting.
	/// </summary>
	internal class ReportInfo 
    {
        /// <summary>
        /// Null until set, so readers of ReportParameters must handle a missing dictionary.
        /// </summary>
        private IDictionary m_oReportParameters = null;
        private string m_sReportTitle;
        private string m_sDatabaseName;
        private string m_sDatabaseServer;
        private string m_sDatabaseLogin;
        /// <summary>
        /// Stored and returned as plain text, exactly as assigned.
        /// </summary>
        private string m_sDatabasePassword;
        private string m_sReportFileName;
        private string m_sReportDocumentSessionId;
        private string m_sDBVendor;

        public string ReportDocumentSessionId
        {
            get { return m_sReportDocumentSessionId; }
            set { m_sReportDocumentSessionId = value;}
        }

        public IDictionary ReportParameters
        {
            get {return m_oReportParameters; }
            set { m_oReportParameters = value; }
        }

        public string ReportFileName
        {
            get { return m_sReportFileName; }
            set { m_sReportFileName = value; }
        }

        public string ReportTitle
        {
            get { return m_sReportTitle; }
            set { m_sReportTitle = value; }
        }

        public string DatabaseName
        {
            get { return m_sDatabaseName; }
            set { m_sDatabaseName = value; }
        }

        public string DatabaseServer
        {
            get { return m_sDatabaseServer ; }
            set { m_sDatabaseServer = value; }
        }

        public string DatabaseLogin
        {
            get { return m_sDatabaseLogin ; }
            set { m_sDatabaseLogin = value; }
        }

        public string DatabasePassword
        {
            get { return m_sDatabasePassword ; }
            set { m_sDatabasePassword = value; }
        }

        /// <summary>
        /// Exposes m_sDBVendor under the name DatabaseVendor.
        /// </summary>
        public string DatabaseVendor
        {
            get { return m_sDBVendor ; }
            set { m_sDBVendor = value; }
        }

	}
}

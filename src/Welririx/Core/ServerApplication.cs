using System;
using System.Collections.Generic;
using System.IO;
using Welririx.Core.Business;
using Welririx.Core.ConfigurationNew.Derived.Reports;
using Welririx.Core.Generic.Security;

namespace Welririx.Core
{
    /// <summary>
    /// The application server the components run in: its settings, Reports.config, strings, log
    /// and the creation of components by moniker.
    /// </summary>
    public static class ServerApplication
    {
        #region "Private Variables"

        private static Dictionary<string, string> m_dicSettings = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        private static ReportsConfig m_objReportsConfig;
        private static readonly LocalStrings m_objStrings = new LocalStrings();

        #endregion

        #region "Public Methods"

        /// <summary>
        /// Reads the settings file: one "Name = Value" a line, '#' starts a comment.
        /// </summary>
        public static Result Start(string p_sSettingsFile)
        {
            Result result = Result.Success;
            Dictionary<string, string> dicSettings = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            try
            {
                foreach (string sLine in File.ReadAllLines(p_sSettingsFile))
                {
                    int nSeparator = sLine.IndexOf('=');
                    if (!sLine.TrimStart().StartsWith("#") && nSeparator > 0)
                        dicSettings[sLine.Substring(0, nSeparator).Trim()] = sLine.Substring(nSeparator + 1).Trim();
                }
                m_dicSettings = dicSettings;
                m_objReportsConfig = null;
            }
            catch (Exception ex)
            {
                result += new Result(2L, ResultSeverity.Critical, string.Format("Settings file '{0}' could not be read in Start().", p_sSettingsFile), ex);
            }
            return result;
        }

        /// <summary>
        /// The value of a setting, or "" when the settings do not name it.
        /// </summary>
        public static string GetSetting(string p_sName)
        {
            string sValue;
            return m_dicSettings.TryGetValue(p_sName, out sValue) ? sValue : NullDefault.StringDefault;
        }

        /// <summary>
        /// Reports.config, read from the file that the setting "ReportsConfig" names on first use.
        /// </summary>
        public static ReportsConfig ReportsConfig
        {
            get
            {
                if (m_objReportsConfig == null)
                    m_objReportsConfig = new ReportsConfig(GetSetting("ReportsConfig"));
                return m_objReportsConfig;
            }
        }

        public static LocalStrings Strings
        {
            get { return m_objStrings; }
        }

        /// <summary>
        /// Creates the component whose full type name is the moniker, for the given user. Null when
        /// no loaded assembly holds such a component.
        /// </summary>
        public static IComponent NewComponent(string p_sMoniker, UserInfo p_objUserInfo)
        {
            IComponent objComponent = null;
            if (!p_sMoniker.IsNullOrWhitespace())
            {
                foreach (System.Reflection.Assembly objAssembly in AppDomain.CurrentDomain.GetAssemblies())
                {
                    Type objType = objAssembly.GetType(p_sMoniker);
                    if (objType != null && typeof(IComponent).IsAssignableFrom(objType))
                    {
                        objComponent = (IComponent)Activator.CreateInstance(objType);
                        Component objBase = objComponent as Component;
                        if (objBase != null)
                            objBase.UserInfo = p_objUserInfo;
                        break;
                    }
                }
            }
            return objComponent;
        }

        /// <summary>
        /// Appends a line to the log file that the setting "LogFile" names; nothing when none is set.
        /// </summary>
        public static void LogEntry(string p_sSource, ResultSeverity p_eSeverity, long p_nCode, string p_sMessage)
        {
            string sLogFile = GetSetting("LogFile");
            if (!sLogFile.IsNullOrWhitespace())
            {
                File.AppendAllText(sLogFile, string.Format("{0:yyyy-MM-dd HH:mm:ss} {1} {2} {3}: {4}{5}", GetDateNow(), p_eSeverity, p_nCode, p_sSource, p_sMessage, Environment.NewLine));
            }
        }

        public static Result EnsurePathExists(string p_sPath)
        {
            Result result = Result.Success;
            try
            {
                // Paths join with '\'; on other systems that separator is turned into theirs.
                Directory.CreateDirectory(p_sPath.Replace('\\', Path.DirectorySeparatorChar));
            }
            catch (Exception ex)
            {
                result += new Result(2L, ResultSeverity.Error, string.Format("Path '{0}' could not be created in EnsurePathExists().", p_sPath), ex);
            }
            return result;
        }

        public static DateTime GetDateNow()
        {
            return DateTime.Now;
        }

        #endregion
    }

    /// <summary>
    /// The application's own strings, looked up by name.
    /// </summary>
    public class LocalStrings
    {
        private readonly Dictionary<string, string> m_dicStrings = new Dictionary<string, string>
        {
            { "FileNotFound", "File '{0}' was not found." }
        };

        /// <summary>
        /// The string of that name; the name itself when there is none.
        /// </summary>
        public string LoadLocalString(string p_sName, object p_objSource)
        {
            string sValue;
            return m_dicStrings.TryGetValue(p_sName, out sValue) ? sValue : p_sName;
        }
    }
}

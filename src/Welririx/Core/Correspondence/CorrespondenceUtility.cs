using System;
using System.IO;
using System.Xml.Serialization;
using Welririx.Core.Business;

namespace Welririx.Core.Correspondence
{
    /// <summary>
    /// Shared steps of the correspondence process: parameter XML, scheduling, and the files and
    /// folders of correspondence.
    /// </summary>
    public static class CorrespondenceUtility
    {
        #region "Public Methods"

        public static Result SerializeParameterListObjectToXML(object p_objParameters, ref string p_sXmlParameterList)
        {
            Result result = Result.Success;
            try
            {
                using (StringWriter objWriter = new StringWriter())
                {
                    new XmlSerializer(p_objParameters.GetType()).Serialize(objWriter, p_objParameters);
                    p_sXmlParameterList = objWriter.ToString();
                }
            }
            catch (Exception ex)
            {
                result += new Result(2L, ResultSeverity.Error, "Parameters could not be serialized in SerializeParameterListObjectToXML().", ex);
            }
            return result;
        }

        /// <summary>
        /// Reads the XML into a new object of the type that p_objParameters has.
        /// </summary>
        public static Result DeSerializeParameterListXMLToObject(string p_sXmlParameterList, ref object p_objParameters)
        {
            Result result = Result.Success;
            try
            {
                using (StringReader objReader = new StringReader(p_sXmlParameterList))
                {
                    p_objParameters = new XmlSerializer(p_objParameters.GetType()).Deserialize(objReader);
                }
            }
            catch (Exception ex)
            {
                result += new Result(2L, ResultSeverity.Error, "Parameters could not be read from XML in DeSerializeParameterListXMLToObject().", ex);
            }
            return result;
        }

        /// <summary>
        /// Stores a schedule of the parameter XML for the process setup. A setup not loaded yet is
        /// the general report's, whose key the setting "GeneralReportProcessSetupKey" gives.
        /// </summary>
        public static Result ScheduleCorrespondence(ICorrespondenceProcessSetup p_objProcessSetup, string p_sXmlParameterList)
        {
            Result result = Result.Success;
            if (!p_objProcessSetup.IsLoaded)
            {
                p_objProcessSetup.PrimaryKey = Converter.CastToInt(ServerApplication.GetSetting("GeneralReportProcessSetupKey"));
                result += p_objProcessSetup.LoadByKey();
            }

            if (result.IsSuccess && p_objProcessSetup.IsLoaded)
            {
                CorrespondenceSchedule objSchedule = new CorrespondenceSchedule { UserInfo = ((Component)p_objProcessSetup).UserInfo };
                objSchedule.CorrespondenceProcessSetupKey = p_objProcessSetup.CorrespondenceProcessSetupKey;
                objSchedule.XMLParameterList = p_sXmlParameterList;
                result += objSchedule.Add();
            }
            else
            {
                result += new Result(2L, ResultSeverity.Error, string.Format("Correspondence process setup {0} could not be loaded in ScheduleCorrespondence().", p_objProcessSetup.PrimaryKey));
            }
            return result;
        }

        /// <summary>
        /// The path joined with the name, a time stamp and the extension; a count is added while a
        /// file of that name exists.
        /// </summary>
        public static string GetUniqueTimeStampedFileNameAndPath(string p_sPath, string p_sFileName, string p_sExtension)
        {
            string sPath = p_sPath.EndsWith("\\") || p_sPath.EndsWith("/") || p_sPath.Length == 0 ? p_sPath : p_sPath + "\\";
            string sFileStem = sPath + p_sFileName + "_" + ServerApplication.GetDateNow().ToString("yyyyMMddHHmmssfff");
            string sFileAndPath = sFileStem + p_sExtension;
            for (int nCount = 1; File.Exists(sFileAndPath.Replace('\\', Path.DirectorySeparatorChar)); nCount++)
                sFileAndPath = sFileStem + "_" + nCount + p_sExtension;
            return sFileAndPath;
        }

        /// <summary>
        /// The correspondence path of that name, from the setting "CorrespondencePath.&lt;name&gt;".
        /// </summary>
        public static Result GetCorrespondencePathStringByPathName(string p_sPathName, ref string p_sPath)
        {
            Result result = Result.Success;
            string sPath = ServerApplication.GetSetting("CorrespondencePath." + p_sPathName);
            if (sPath.IsNullOrWhitespace())
                result += new Result(2L, ResultSeverity.Error, string.Format("No correspondence path is named '{0}' in GetCorrespondencePathStringByPathName().", p_sPathName));
            else
                p_sPath = sPath;
            return result;
        }

        #endregion
    }
}

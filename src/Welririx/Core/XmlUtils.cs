/*
 * Loads an XML file into a new XmlDocument and reports failure as a Result instead of throwing.
 */
using System;
using System.Xml;

namespace Welririx.Core
{
    public static class XmlUtils
    {
        /// <summary>
        /// Loads an XML file into a new document.
        /// </summary>
        public static Result LoadXMLDomFromFile(string p_sFileAndPath, ref XmlDocument p_xmlDom)
        {
            Result result = Result.Success;
            try
            {
                XmlDocument xmlDom = new XmlDocument();
                // With XmlResolver null, Load does not fetch external resources such as DTDs or
                // entities that the file references.
                xmlDom.XmlResolver = null;
                xmlDom.Load(p_sFileAndPath);
                // The caller's document is replaced only after a successful load, so on failure it
                // keeps what it held before.
                p_xmlDom = xmlDom;
            }
            catch (Exception ex)
            {
                result += new Result(2L, ResultSeverity.Error, string.Format("Could not load XML file '{0}' in LoadXMLDomFromFile().", p_sFileAndPath), ex);
            }
            return result;
        }
    }
}

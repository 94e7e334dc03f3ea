/*
 * Fills an XML keyword template with component property values and saves the result. Both public
 * methods funnel into WriteOutput, one wrapping a single component in an array and the other
 * casting a collection. WriteOutput loads the template and detaches every block element. For each
 * component it appends a deep copy of each block with its _PROPERTY fields filled, and then saves.
 * Any exception thrown inside becomes an error Result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Welririx.Core.Business;

namespace Welririx.Core.DataOutput
{
    /// <summary>
    /// Keyword output. Under the template's root, every element but _KWESTUFF is the block of one
    /// component; an element of the block with a _PROPERTY attribute gets that property's value as
    /// its text. The block is written once per component; _KWESTUFF (and its _XSLT/@_PATH) is kept.
    /// </summary>
    public class KeywordSetup : Component, IKeywordSetup
    {
        private const string m_sPropertyAttribute = "_PROPERTY";

        public override IComponentData UnderlyingDataStore
        {
            // Null because this class keeps no stored row of its own.
            get { return null; }
        }

        public Result DoComponentOutput(IComponent p_objComponent, string p_sTemplateFile, string p_sOutputFile)
        {
            return this.WriteOutput(new[] { p_objComponent }, p_sTemplateFile, p_sOutputFile);
        }

        public Result DoCollectionsOutput(IComponentCollection p_objComponents, string p_sTemplateFile, string p_sOutputFile)
        {
            return this.WriteOutput(p_objComponents.Cast<IComponent>(), p_sTemplateFile, p_sOutputFile);
        }

        private Result WriteOutput(IEnumerable<IComponent> p_objComponents, string p_sTemplateFile, string p_sOutputFile)
        {
            XmlDocument xmlTemplate = null;
            Result result = XmlUtils.LoadXMLDomFromFile(p_sTemplateFile, ref xmlTemplate);
            if (result.IsSuccess)
            {
                try
                {
                    XmlElement xmlRoot = xmlTemplate.DocumentElement;
                    // ToList takes a snapshot so that removing children does not disturb the live
                    // ChildNodes list. _KWESTUFF, text and comment nodes stay in place, and the
                    // copies are appended after them. For example, blocks A and B with two
                    // components give _KWESTUFF, A, B, A, B.
                    List<XmlElement> lstBlock = xmlRoot.ChildNodes.OfType<XmlElement>().Where(e => e.Name != "_KWESTUFF").ToList();
                    foreach (XmlElement xmlElement in lstBlock)
                        xmlRoot.RemoveChild(xmlElement);

                    foreach (IComponent objComponent in p_objComponents)
                    {
                        foreach (XmlElement xmlElement in lstBlock)
                        {
                            XmlElement xmlCopy = (XmlElement)xmlElement.CloneNode(true);
                            foreach (XmlElement xmlField in xmlCopy.SelectNodes("descendant-or-self::*[@" + m_sPropertyAttribute + "]"))
                            {
                                // The XPath includes the block element itself. Setting InnerText
                                // replaces any child nodes of the field, and a null or DBNull
                                // property value gives empty text.
                                xmlField.InnerText = Converter.CastToString(objComponent.GetProperty(xmlField.GetAttribute(m_sPropertyAttribute)));
                                xmlField.RemoveAttribute(m_sPropertyAttribute);
                            }
                            xmlRoot.AppendChild(xmlCopy);
                        }
                    }
                    // With no components, the saved file keeps only _KWESTUFF and the other nodes
                    // left in place.
                    xmlTemplate.Save(p_sOutputFile);
                }
                catch (Exception ex)
                {
                    result += new Result(this, 2L, ResultSeverity.Error, string.Format("Keyword output '{0}' could not be written in WriteOutput().", p_sOutputFile), ex);
                }
            }
            return result;
        }
    }
}

/*
 * Turns a dictionary of named values into report parameters, one per entry, each named by the
 * entry's key. Only values whose text is not empty are kept.
 */
using System.Collections;
using System.Collections.Specialized;
using Welririx.Core.Report.Report;

namespace Welririx.Core.Report.Management.Common
{
    public static class Convert
    {
        /// <summary>
        /// One report parameter per entry: an array gives a value per element, and null or an
        /// empty value gives none.
        /// </summary>
        public static ReportParameterCollection ConvertParametersToReportParameters(HybridDictionary p_dicParameters)
        {
            ReportParameterCollection objParameters = new ReportParameterCollection();
            foreach (DictionaryEntry objEntry in p_dicParameters)
            {
                ReportParameter objParameter = new ReportParameter(Converter.CastToString(objEntry.Key));
                // A string is an IEnumerable of chars, so it is excluded here to stay a single
                // value. For example, int[] {3, 0} gives the values "3" and "0", while null or ""
                // gives a parameter with no values.
                IEnumerable objValues = objEntry.Value is string ? null : objEntry.Value as IEnumerable;
                foreach (object objValue in objValues ?? new[] { objEntry.Value })
                {
                    string sValue = Converter.CastToString(objValue);
                    if (sValue.Length > 0)
                        objParameter.Values.Add(sValue);
                }
                objParameters.Add(objParameter);
            }
            return objParameters;
        }
    }
}

/*
 * Maps each ReportOutputType to a factory that builds a matching IReportGenerator. GetGenerator
 * looks the type up in a static table and calls the stored delegate, so each call returns a new
 * generator instance.
 */
using System.Collections.Generic;
using System.Xml;
using System.Xml.Xsl;
using Microsoft.Reporting.WinForms;

namespace Agilent.IQ.ReportGeneration
{
    public static class ReportGenerators
    {
        private delegate IReportGenerator GetGeneratorInstance();

        public static IReportGenerator GetGenerator(ReportOutputType type)
        {
            GetGeneratorInstance g;
            // A value outside the table, such as an int cast to ReportOutputType, ends in
            // KeyNotFoundException; a new enum member needs an entry below.
            if (_generators.TryGetValue(type, out g))
                return g();
            else
                throw new KeyNotFoundException("No report generator found for output: " + type);
        }

        private static readonly Dictionary<ReportOutputType, GetGeneratorInstance> 
            _generators = new Dictionary<ReportOutputType, GetGeneratorInstance>
        {
            {ReportOutputType.Xml, () => new XmlReportGenerator() },
            {ReportOutputType.Html, () => new HtmlReportGenerator()},
            {ReportOutputType.Pdf, () => new PdfReportGenerator() }
        };
    }
}

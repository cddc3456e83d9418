/*
 * Writes the results unchanged as XML. The base-class hook gets an IXPathNavigable, and its
 * navigator copies the whole tree to the output stream.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.XPath;

namespace Agilent.IQ.ReportGeneration
{
    public sealed class XmlReportGenerator : GenerateFromXmlBase
    {
        internal XmlReportGenerator()
        {
            
        }

        protected override void GenerateReportImplementation(IXPathNavigable results, Stream outputDestination)
        {
            if (results == null) throw new ArgumentNullException("results");

            var nav = results.CreateNavigator();

            // The writer is disposed here, which flushes it; default settings leave the stream
            // open for the caller.
            using (var writer = XmlWriter.Create(outputDestination))
            {
                nav.WriteSubtree(writer);
            }
        }
    }
}

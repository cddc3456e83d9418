using System;
using Agilent.IQ.QualificationLogic.Results;
using System.IO;
using System.Xml;
using System.Xml.Xsl;
using System.Xml.XPath;
#pragma warning disable 0420
namespace Agilent.IQ.ReportGeneration
{
    /// <summary>
    /// This class wraps up the process of generating a qualification report
    /// into an xml file that can then be transformed into html.
    /// </summary>
	public abstract class GenerateFromXmlBase : IReportGenerator
    {
        /// <summary>
        /// Internal so only types in this assembly can derive; callers get the generator as an
        /// IReportGenerator.
        /// </summary>
        internal GenerateFromXmlBase()
        {
        }

        #region IReportGenerator Members

        /// <summary>
        /// Generates a report based on the <paramref name="results"/> and writes it to the <paramref name="outputDestination"/> 
        /// stream.
        /// </summary>
        /// <param name="results">The results to be used as the basis of the report.</param>
        /// <param name="outputDestination">The destination to write the output to. The stream will not be closed by this method.</param>
        public void GenerateReport(QualifiedSuiteResultCollection results,
            Stream outputDestination)
        {
            // Checks run before any serialization, so a bad argument never leaves partial output
            // in the destination stream.
            if (results == null)
                throw new ArgumentNullException("results");
            if (results.Count == 0)
                throw new ArgumentException("must have at least one result", "results");
            if (outputDestination == null)
                throw new ArgumentNullException("outputDestination");
            if (!outputDestination.CanWrite)
                throw new ArgumentException("must be writable", "outputDestination");

            // Uses the pregenerated serializer type rather than building an XmlSerializer at run
            // time.
            Microsoft.Xml.Serialization.GeneratedAssembly.QualifiedSuiteResultCollectionSerializer serializer = new Microsoft.Xml.Serialization.GeneratedAssembly.QualifiedSuiteResultCollectionSerializer();
            XmlDocument doc = new XmlDocument();
            // The writer must be disposed before the document is used, since disposing it
            // completes the appended nodes.
            using (XmlWriter writer = doc.CreateNavigator().AppendChild())
            {
                serializer.Serialize(writer, results);
            }
            GenerateReportImplementation(doc, outputDestination);
        }

        /// <summary>
        /// Receives the serialized results as an XML document; implementations must not close the
        /// output stream.
        /// </summary>
        protected abstract void GenerateReportImplementation(IXPathNavigable results, Stream outputDestination);

        #endregion
    }
}

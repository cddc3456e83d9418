using System;
using Agilent.IQ.QualificationLogic.Results;
using System.IO;
using System.Xml.Xsl;
using System.Xml.XPath;
#pragma warning disable 0420
namespace Agilent.IQ.ReportGeneration
{
    /// <summary>
    /// This class wraps up the process of generating a qualification report
    /// directly from the result objects.
    /// </summary>
	public abstract class GenerateFromObjectBase : IReportGenerator
    {
        /// <summary>
        /// Internal so only types in this assembly can derive from it.
        /// </summary>
        internal GenerateFromObjectBase()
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
            // Same argument rules as the XML-based base, so every report format rejects the same
            // inputs, including an empty collection.
            if (results == null)
                throw new ArgumentNullException("results");
            if (results.Count == 0)
                throw new ArgumentException("must have at least one result", "results");
            if (outputDestination == null)
                throw new ArgumentNullException("outputDestination");
            if (!outputDestination.CanWrite)
                throw new ArgumentException("must be writable", "outputDestination");

            // Implementations get the result objects unchanged and must leave the output stream
            // open.
            GenerateReportImplementation(results, outputDestination);
        }

        protected abstract void GenerateReportImplementation(QualifiedSuiteResultCollection results, Stream outputDestination);

        #endregion
    }
}

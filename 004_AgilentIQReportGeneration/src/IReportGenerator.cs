using System.IO;

namespace Agilent.IQ.ReportGeneration
{
    /// <summary>
    /// Obtain implementations through ReportGenerators.GetGenerator rather than constructing them
    /// directly.
    /// </summary>
    public interface IReportGenerator
    {
        /// <summary>
        /// Generates a report from the results
        /// </summary>
        /// <param name="results"><see cref="QualifiedSuiteResultCollection"/></param>
        /// <param name="outputDestination"><see cref="Stream"/>The stream to write the report to</param>
        /// <exception cref="ArgumentNullException">results</exception>
        /// <exception cref="InvalidOperationException">The report generator failed to generate the report</exception>
        void GenerateReport(
            Agilent.IQ.QualificationLogic.Results.QualifiedSuiteResultCollection results,
            Stream outputDestination
            );
    }
}

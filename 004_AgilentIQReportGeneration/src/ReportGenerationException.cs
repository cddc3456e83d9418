using System;

namespace Agilent.IQ.ReportGeneration
{
    /// <summary>
    /// Thrown when a report generator cannot produce its report.
    /// </summary>
    [Serializable]
    public class ReportGenerationException : Exception
    {
        public ReportGenerationException(string message) : base(message)
        {
        }
    }
}

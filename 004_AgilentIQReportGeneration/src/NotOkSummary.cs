/*
 * Records one file entry with its path, installed and expected version strings, and a reason text.
 */
using System.Xml.Serialization;

namespace Agilent.IQ.ReportGeneration
{
    public class NotOkSummary
    {
        public string FullPath { get; set; }
        public string InstalledVersion { get; set; }
        public string ExpectedVersion { get; set; }
        public string Reason { get; set; }
    }
}

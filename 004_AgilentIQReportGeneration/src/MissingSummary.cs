/*
 * Holds the full path of one file entry as a settable string.
 */
using System.Xml.Serialization;

namespace Agilent.IQ.ReportGeneration
{
    public class MissingSummary
    {
        public string FullPath { get; set; }
    }
}

/*
 * Records one file entry's full path and its installed version string.
 */
using System.Xml.Serialization;

namespace Agilent.IQ.ReportGeneration
{
    public class OkFileSummary
    {
        public string FullPath { get; set; }
        public string InstalledVersion { get; set; }
    }
}

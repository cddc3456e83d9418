/*
 * Pairs a patch identifier string with its description text.
 */
using System.Xml.Serialization;

namespace Agilent.IQ.ReportGeneration
{
    public class PatchDetails
    {
        public string ID { get; set; }
        public string Description { get; set; }
    }
}

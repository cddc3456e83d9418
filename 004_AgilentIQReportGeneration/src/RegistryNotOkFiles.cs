/*
 * Records one registry key and value pair together with a reason text.
 */
using System.Xml.Serialization;

namespace Agilent.IQ.ReportGeneration
{
    public class RegistryNotOkFiles
    {
        public string Key { get; set; }
        public string Value { get; set; }
        public string Reason { get; set; }
    }
}

/*
 * Records one registry key and value pair as plain strings.
 */
using System.Xml.Serialization;

namespace Agilent.IQ.ReportGeneration
{
    public class RegistryOkFiles
    {
        public string Key { get; set; }
        public string Value { get; set; }
    }
}

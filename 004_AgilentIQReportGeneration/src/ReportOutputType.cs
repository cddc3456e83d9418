/*
 * Lists the report formats that ReportGenerators can map to generators.
 */
namespace Agilent.IQ.ReportGeneration
{
    public enum ReportOutputType
    {
        Html,
        Pdf,
        Xml
    }
}

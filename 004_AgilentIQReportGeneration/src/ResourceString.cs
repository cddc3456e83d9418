/*
 * Returns named resource strings; HtmlReportGenerator hands an instance to its XSLT stylesheet
 * under urn:myObj.
 */
using System.Text;
namespace Agilent.IQ.ReportGeneration
{
    public class ResourceString
    {
        public string GetStringResource(string resource)
        {
            return Resources.ResourceManager.GetString(resource);
        }
    }

}

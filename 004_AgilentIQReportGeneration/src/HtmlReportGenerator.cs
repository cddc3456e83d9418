using Agilent.IQ.QualificationLogic;
using System.Xml.Serialization;
using Agilent.IQ.QualificationLogic.Results;
using System.IO;
using System.Xml;
using System.Xml.Xsl;
using System.Xml.XPath;
#pragma warning disable 0420
namespace Agilent.IQ.ReportGeneration
{
    /// <summary>
    /// Renders the serialized results to HTML with the embedded stylesheet.
    /// </summary>
    public sealed class HtmlReportGenerator : GenerateFromXmlBase
    {
        internal HtmlReportGenerator()
        {
        }

        protected override void GenerateReportImplementation(IXPathNavigable results, 
            Stream outputDestination)
        {
            // Disposing this writer flushes it; the base class contract requires the destination
            // stream itself stay open.
            using (XmlWriter writer = XmlWriter.Create(outputDestination))
            {
                XsltArgumentList arg = new XsltArgumentList();
                ResourceString resources = new ResourceString();
                // The stylesheet calls GetStringResource through this namespace to fetch localized
                // text, so the URN must match the stylesheet's declaration.
                arg.AddExtensionObject("urn:myObj", resources);
                Transform.Transform(results, arg, writer);
            }
        }

        /// <summary>
        /// Loaded lazily and cached for all instances; a concurrent first use may load it twice,
        /// with the last load kept.
        /// </summary>
        static private XslCompiledTransform Transform
        {
            get
            {
                // I don't expect that this will ever be a problem
                // because if the second attempt succeeds the first
                // attempt would have also succeeded. The worst case
                // is that LoadTransformFromResources is called more
                // than once.
                if (_transform == null)
                    LoadTransformFromResources();
                return _transform;
            }
        }

        private static void LoadTransformFromResources()
        {
            StringReader sr = null;
            try
            {
                sr = new StringReader(Resources.ReportXsltTransform);
                using (XmlReader reader = XmlReader.Create(sr))
                {
                    // The XmlReader now owns the StringReader and disposes it; clearing sr stops
                    // the finally block disposing it again.
                    sr = null; // make sure we don't call sr.Dispose()
                    XslCompiledTransform t = new XslCompiledTransform();
                    XsltSettings settings = new XsltSettings();
                    // The stylesheet is allowed to use the document() function.
                    settings.EnableDocumentFunction = true;
                    t.Load(reader, settings, null);
                    // Assigned only after a successful load, so a failed load leaves the cache
                    // empty and the next call retries.
                    _transform = t;
                }
            }
            finally
            {
                if (sr != null)
                    sr.Dispose();
            }
        }

        static private XslCompiledTransform _transform = null;

    } // class HtmlReportGenerator

} // namespace Agilent.IQ.ReportGeneration

using System.Xml.Serialization;
using Agilent.IQ.QualificationLogic.Results;

namespace Microsoft.Xml.Serialization.GeneratedAssembly
{
    /// <summary>
    /// The serializer of the results document. File check results are declared as FileCheckResults
    /// but are FileLookupCheckResult objects, so that type is made known here.
    /// </summary>
    public sealed class QualifiedSuiteResultCollectionSerializer : XmlSerializer
    {
        public QualifiedSuiteResultCollectionSerializer()
            : base(typeof(QualifiedSuiteResultCollection), new[] { typeof(FileLookupCheckResult) })
        {
        }
    }
}

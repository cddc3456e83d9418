using System.Collections.ObjectModel;
using System.Xml.Serialization;

namespace Agilent.IQ.QualificationLogic.Results {
    /// <summary>
    /// Qualification response for an MSI feature.
    /// </summary>
    public class QualifiedFeatureResult : IQualificationResult {
        /// <summary>
        /// Initializes a new instance of the <see cref="QualifiedFeatureResult"/> class.
        /// </summary>
        public QualifiedFeatureResult() {
            // Both collections are created here so the status-and-name constructor and
            // deserialization both start with empty lists, not null.
            Destinations = new Collection<QualifiedDestinationResult>();
            GeneralChecks = new Collection<GeneralCheckResult>();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="QualifiedFeatureResult"/> class.
        /// </summary>
        /// <param name="status">Status of the feature qualification response</param>
        /// <param name="featureName">Name of the assocated feature in the Windows Installer database.</param>
        public QualifiedFeatureResult(QualificationStatus status, string featureName) : this() {
            // The name is the Windows Installer feature id; it must be non-empty even for the
            // early pass returned for features the product does not own.
            Common.Validate.IsNotNullOrEmpty(featureName, "featureName");
            Status = status;
            Name = featureName;
        }

        /// <summary>
        /// Gets or sets the name of the feature.
        /// </summary>
        /// <value>The name of the feature.</value>
        public string Name { get; set; }
        /// <summary>
        /// Gets or sets the status.
        /// </summary>
        /// <value>The status.</value>
        public QualificationStatus Status { get; set; }
        /// <summary>
        /// Gets or sets the general checks.
        /// </summary>
        /// <value>The general checks.</value>
        [XmlArray("GeneralChecks")]
        [XmlArrayItem(typeof(RegistryCheckResult))]
        [XmlArrayItem(typeof(UpgradeCodeCheckResult))]
        public Collection<GeneralCheckResult> GeneralChecks { get; set; }
        /// <summary>
        /// Gets or sets the destinations.
        /// </summary>
        /// <value>The destinations.</value>
        public Collection<QualifiedDestinationResult> Destinations { get; set; }
    }
}

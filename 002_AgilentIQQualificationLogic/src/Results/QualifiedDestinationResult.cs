using System;
using System.Collections.ObjectModel;

namespace Agilent.IQ.QualificationLogic.Results {
    /// <summary>
    /// The results of qualifying a destination.
    /// </summary>
    public class QualifiedDestinationResult : IQualificationResult {
        /// <summary>
        /// Initializes a new instance of the <see cref="QualifiedDestinationResult"/> class.
        /// </summary>
        public QualifiedDestinationResult() {
            // The parameterless constructor exists for XML deserialization and still creates an
            // empty file result collection.
            FileResults = new Collection<QualifiedFileResults>();
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="QualifiedDestinationResult"/> class.
        /// </summary>
        /// <param name="status">Status of the destination results.</param>
        /// <param name="path">Path that this destination qualifies.</param>
        /// <param name="destinationType">Type of destination being qualified.</param>
        public QualifiedDestinationResult(QualificationStatus status, string path, QualifiedDestinationType destinationType) : this() {
            // An empty path is rejected, so a destination whose lookup yields nothing cannot
            // produce a result.
            Common.Validate.IsNotNullOrEmpty(path, "path");
            Status = status;
            Path = path;
            DestinationType = destinationType;
        }
        /// <summary>
        /// Gets or sets the type of the destination.
        /// </summary>
        /// <value>The type of the destination.</value>
        public QualifiedDestinationType DestinationType { get; set; }
        /// <summary>
        /// Gets or sets the path.
        /// </summary>
        /// <value>The path.</value>
        public string Path { get; set; }
        /// <summary>
        /// Gets or sets the status.
        /// </summary>
        /// <value>The status.</value>
        public QualificationStatus Status { get; set; }
        /// <summary>
        /// Gets or sets the file results.
        /// </summary>
        /// <value>The file results.</value>
        public Collection<QualifiedFileResults> FileResults { get; set; }
    }
}

namespace Agilent.IQ.QualificationLogic.Results {
    /// <summary>
    /// The results of a GAC verification.
    /// </summary>
	public class GacFileResult : IQualificationResult {
        /// <summary>
        /// Gets or sets the name of the file.
        /// </summary>
        /// <value>The name of the file.</value>
		public string FileName { get; set; }
        /// <summary>
        /// Gets or sets the status.
        /// </summary>
        /// <value>The status.</value>
        public QualificationStatus Status { get; set; }
	}
}

namespace Agilent.IQ.QualificationLogic.Results {
    /// <summary>
    /// The results of performing a file check.
    /// </summary>
    public class FileCheckResults : IQualificationResult {
        /// <summary>
        /// Initializes a new instance of the <see cref="FileCheckResults"/> class.
        /// </summary>
        public FileCheckResults() { }
		/// <summary>
		/// Internal, so only the check classes build filled-in results; the public parameterless
		/// constructor is there for XML deserialization.
		/// </summary>
		internal FileCheckResults(string checkDescription, QualificationStatus status) : this() {
			Common.Validate.IsNotNullOrEmpty(checkDescription, "checkDescription");
			this.Description = checkDescription;
			this.Status = status;
		}
		/// <summary>
		/// Gets or sets the description.
		/// </summary>
		/// <value>The description.</value>
		public string Description { get; set; }
        /// <summary>
        /// Gets or sets the status.
        /// </summary>
        /// <value>The status.</value>
		public QualificationStatus Status { get; set; }		
    }
    /// <summary>
    /// The results of performing a file check in which the actual result is compared to an expected result.
    /// </summary>
    public class FileLookupCheckResult : FileCheckResults {
        /// <summary>
        /// Initializes a new instance of the <see cref="FileLookupCheckResult"/> class.
        /// </summary>
        internal FileLookupCheckResult() { }
		/// <summary>
		/// This form builds a pass with actual equal to expected, so Actual does not show a
		/// separately read value.
		/// </summary>
		internal FileLookupCheckResult(string description, string expected) : this(description, QualificationStatus.Pass, expected, expected) { }
		internal FileLookupCheckResult(string description, QualificationStatus status, string expected, string actual) : base(description, status) {
			this.Expected = expected;
			this.Actual = actual;
		}
		/// <summary>
		/// Gets or sets the expected result.
		/// </summary>
		/// <value>The expected.</value>
		public string Expected { get; set; }
		/// <summary>
		/// Gets or sets the actual result.
		/// </summary>
		/// <value>The actual.</value>
		public string Actual { get; set; }
    }
}

namespace Agilent.IQ.QualificationLogic.Results {
    /// <summary>
    /// The results of a general check
    /// </summary>
    public class GeneralCheckResult : IQualificationResult {
		/// <summary>
		/// Prevents a default instance of the <see cref="GeneralCheckResult"/> class from being created.
		/// </summary>
		protected GeneralCheckResult() { }
        /// <summary>
        /// Gets or sets the status.
        /// </summary>
        /// <value>The status.</value>
		public virtual QualificationStatus Status { get; set; }
	}
}

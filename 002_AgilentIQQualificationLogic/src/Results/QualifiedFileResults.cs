using System;
using System.Collections.ObjectModel;
using Agilent.IQ.Common;

namespace Agilent.IQ.QualificationLogic.Results
{
    /// <summary>
    /// Class to hold all qualification check results for a given file.
    /// </summary>
	public class QualifiedFileResults :IQualificationResult
    {
        /// <summary>
        /// Constructove that creates an empty Qualification Result collection
        /// </summary>
        public QualifiedFileResults()
        {
            // Starting with an empty collection lets AddFileCheckResult append without a null
            // check.
            this.FileChecks = new Collection<FileCheckResults>();
        }
		
		/// <summary>
		/// Constructore that takes a filename, it results status, and builds a result with those 
		/// two values.
		/// </summary>
		/// <param name="fullPath">Full path to the file in question.</param>
		/// <param name="status">Results status for this particular file</param>
		public QualifiedFileResults(String fullPath, QualificationStatus status)
				: this(fullPath, status, true, null, null, null)
		{
		}

        /// <summary>
        /// Constructor for a Qualification Result 
        /// </summary>
        /// <param name="fullPath">Full path associated with this result</param>
		public QualifiedFileResults(String fullPath, QualificationStatus status,
					Boolean exists, String expected, String actual, String reason)
            : this()
        {
            // A result without a path cannot be tied to its file, so an empty path is rejected
            // before any field is set.
            Validate.IsNotNullOrEmpty(fullPath, "fullpath");

            this.FullPath = fullPath;
            this.Status = status;
            // The short constructor passes true here and null for the version and reason fields,
            // so a result built from a path and status alone always counts as existing.
            this.Exists = exists;
            this.ExpectedVersion = expected;
            this.ActualVersion = actual;
            this.Reason = reason;
		}
		
		/// <summary>
		/// Null entries are refused so code walking FileChecks never has to skip holes.
		/// </summary>
		internal void AddFileCheckResult(FileCheckResults result)
		{
				if (result == null)
						throw new ArgumentNullException("result");

				FileChecks.Add(result);
		}

		/// <summary>
		/// Full path for this QualifiedFile
		/// </summary>
		public String FullPath { get; set; }

		/// <summary>
		/// 'Roll up' status for this QualifiedFile.
		/// </summary>
		public QualificationStatus Status { get; set; }

		/// <summary>
		/// Whether or not the file existed at qualification time.
		/// </summary>
		public Boolean Exists { get; set; }

		/// <summary>
		/// Expected version of the file (if applicable).
		/// </summary>
		public String ExpectedVersion { get; set; }

		/// <summary>
		/// Actual version of the file found during qualification (if applicable).
		/// </summary>
		public String ActualVersion { get; set; }

		/// <summary>
		/// Whether or not the file passed its COM Registration check (if applicable).
		/// </summary>
		public Boolean ComRegistrationCheck { get; set; }

		/// <summary>
		/// Reason that file did not qualify (if applicable).
		/// </summary>
		public String Reason { get; set; }

		/// <summary>
		/// All File Check Results that were run for the given file and their individual
		/// results.
		/// </summary>
		public Collection<FileCheckResults> FileChecks { get; set; }
	}
}

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using Agilent.IQ.Common.Lookups;
using Agilent.IQ.QualificationLogic.Results;
using Agilent.IQ.Common;

namespace Agilent.IQ.QualificationLogic
{
    /// <summary>
    /// A path that files and checks can listen to.
    /// </summary>
    public class QualifiedDestination : IQualifiable
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="QualifiedDestination"/> class.
        /// </summary>
        /// <param name="fixedPath">Path that does not require active lookup.</param>
        /// <param name="destinationType">Type of destination.</param>
        public QualifiedDestination(string fixedPath, QualifiedDestinationType destinationType)
            : this(new FixedValue<string>(fixedPath), destinationType)
        {
            // The chained constructor already sets Lookup and DestinationType, so this check only
            // runs after a FixedValue has been built around the path.
            Validate.IsNotNullOrEmpty(fixedPath, "fixedPath");
            DestinationType = destinationType;
        }

        #region Public Properties

        /// <summary>
        /// Gets a <see cref="IValueLookup{T}"/> that can be used to determine the path of the directory.
        /// </summary>
        public IValueLookup<string> Lookup { get; private set; }

        /// <summary>
        /// Gets an <see cref="IEnumerable{T}"/> that contains the <see cref="QualifiedFile"/> instances owned by the destination.
        /// </summary>
        public IEnumerable<QualifiedFile> Files
        {
            get
            {
                return _files.Values;
            }
        }

        #endregion

        #region Fields

        private Dictionary<string, QualifiedFile> _files = new Dictionary<string, QualifiedFile>();
        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="QualifiedDestination"/> class.
        /// </summary>
        /// <param name="lookup">The lookup.</param>
        /// <param name="destinationType">Type of the destination.</param>
        public QualifiedDestination(IValueLookup<string> lookup, QualifiedDestinationType destinationType)
        {
            // Every other member calls Lookup.GetValue() without a null test, so a null lookup is
            // rejected here.
            if (lookup == null) throw new ArgumentNullException("lookup");
            DestinationType = destinationType;
            Lookup = lookup;
        }
		/// <summary>
		/// Perform qualification logic.
		/// </summary>
		/// <param name="statusReport">Report impending operations so the user can see what type of information they are about to receive.</param>
		/// <param name="qualifyWorker">Background worker running the qualification; checked for cancellation.</param>
		/// <param name="e">Used to cancel the process.</param>
		/// <returns>Information that describes the qualification results.</returns>
		public QualifiedDestinationResult Qualify(LogStatusReport statusReport, BackgroundWorker qualifyWorker, DoWorkEventArgs e)
        {
			// Lookup.GetValue() is evaluated again each time it is used, so the path in the log,
			// the status report and the result can differ if the lookup's value changes mid-run.
			Trace.TraceInformation("Qualifying {1} files in destination {0}", Lookup.GetValue(), _files.Count);
			string statusMessage = "Qualifying {1} files in destination {0}";
			object[] statusMessageArgs = new object[] { Lookup.GetValue(), _files.Count };
			// The first report goes to the manifest context with no progress; the second sets the
			// progress total to the file count.
			statusReport(StatusReportContext.Manifest, StatusReportSeverity.Info, false, 0, 0, 0, statusMessage, statusMessageArgs);
			statusReport(StatusReportContext.None, StatusReportSeverity.Info, true, 1, 1, _files.Count, statusMessage, statusMessageArgs);
            List<QualifiedFileResults> fileResults = new List<QualifiedFileResults>();
            // start with pass, then anything other than pass is a failure
            QualificationStatus status = QualificationStatus.Pass;
            // Dictionary order decides the order files are qualified and reported in; it is not
            // the order they were added or updated.
            foreach (var file in Files)
            {
				// On cancellation the loop stops, but a result is still built from the files
				// already done, and its status only reflects those files.
				if(qualifyWorker.CancellationPending)
				{
					e.Cancel = true;
					break;
				}
				//always increment progress by 1
				statusReport(StatusReportContext.None, StatusReportSeverity.Info, false, 0, 1, 0, statusMessage, statusMessageArgs);
				// Any exception from a file is rethrown with the full file path, which stops the
				// whole destination; only the inner message is kept, not the original exception.
				try
				{
					var result = file.Qualify(statusReport, qualifyWorker, e);
					fileResults.Add(result);
					status = status.Combine(result.Status);
				}
				catch (Exception ex)
				{
					throw new Exception("Error while qualifying " + Path.Combine(Lookup.GetValue(), file.RelativePath) + "! " + ex.Message);
				}
			}
            // The result constructor rejects a null or empty path, so a lookup that returns empty
            // fails here, after every file has been checked.
            var destinationResult = new QualifiedDestinationResult(status, Lookup.GetValue(), DestinationType);
            // even if some files do not exist if we have some results we add the results
			foreach (QualifiedFileResults fileResult in fileResults)
            {
                destinationResult.FileResults.Add(fileResult);
            }
            Trace.TraceInformation("Finished qualifying destination {0}", Lookup.GetValue());
            return destinationResult;
        }
        #region IQualifiable Members

        /// <summary>
        /// Explicit implementation so callers holding IQualifiable get the same logic while direct
        /// callers get the typed result.
        /// </summary>
        IQualificationResult IQualifiable.Qualify(LogStatusReport statusReport, BackgroundWorker qualifyWorker, DoWorkEventArgs e) {
            return this.Qualify(statusReport, qualifyWorker, e);
        }

        #endregion

        /// <summary>
        /// Updates the specified destination with information from this <see cref="QualifiedDestination"/> instance.
        /// </summary>
        /// <param name="destination">The destination.</param>
        public void Update(QualifiedDestination destination)
        {
            if (destination == null) throw new ArgumentNullException("destination");

            // Files are keyed by their upper-cased relative path, so "Bin\a.dll" and "BIN\A.DLL"
            // are the same entry.
            foreach (var file in destination.Files)
            {
                string key = file.RelativePath.ToUpperInvariant();
                if (_files.ContainsKey(key))
                {
                    // An existing file keeps its own instance and only takes the other file's
                    // checks; the incoming instance is not adopted.
                    _files[key].Update(file);
                }
                else
                {
                    // A new file is re-parented to this destination without the
                    // multiple-destination guard that AddQualifiedFile applies.
                    file.Destination = this;
                    _files[key] = file;
                }
            }
        }
        
        /// <summary>
        /// Removes the file checks from all files which are owned by this destination instance.
        /// </summary>
        public void RemoveFileChecksFromFiles()
        {
            foreach (var file in Files)
            {
                file.RemoveFileChecks();
            }
        }

        /// <summary>
        /// Determines whether this instance has the same type and path as the specified destination.
        /// </summary>
        /// <param name="destination">The destination.</param>
        /// <returns>
        ///   <c>true</c> if this instance has the same type and path as the specified destination; otherwise, <c>false</c>.
        /// </returns>
        public bool Matches(QualifiedDestination destination)
        {
            if (destination == null) return false;

            // looks for case where path strings are one slash apart.
            string thisString = this.Lookup.GetValue();
            string otherString = destination.Lookup.GetValue();

            // If either path is null or empty, the comparison falls back to the lookups' own
            // Equals.
            if (!string.IsNullOrEmpty(thisString) && !string.IsNullOrEmpty(otherString))
            {
                // Only one trailing backslash is trimmed, so "C:\X\" matches "C:\X" but "C:\X\\"
                // does not.
                if (thisString.EndsWith("\\")) thisString = thisString.Substring(0, thisString.LastIndexOf("\\"));
                if (otherString.EndsWith("\\")) otherString = otherString.Substring(0, otherString.LastIndexOf("\\"));
                // Comparison lower-cases with the invariant culture, as the file keys are
                // upper-cased.
                return thisString.ToLowerInvariant().Equals(otherString.ToLowerInvariant());
            }

            return this.Lookup.Equals(destination.Lookup);
        }

        /// <summary>
        /// Adds a file to this destination.
        /// </summary>
        /// <param name="file">The file.</param>
        /// <exception cref="System.ArgumentNullException"><paramref name="file"/> is null.</exception>
        /// <exception cref="System.ArgumentException"><paramref name="file"/> is already a member of a destination.</exception>
        public void AddQualifiedFile(QualifiedFile file)
        {
            if (file == null) throw new ArgumentNullException("file");
            // A file belongs to exactly one destination; FullPath is built from that owner's
            // lookup.
            if (file.Destination != null) throw new ArgumentException("cannot be added to multiple destinations", "file");
            // A duplicate is only logged; the later file then replaces the earlier one under the
            // same key.
            if (_files.ContainsKey(file.RelativePath.ToUpperInvariant()))
            {
                Trace.TraceWarning("Duplicate file added to destination {0} named {1}", Lookup.GetValue(), file.RelativePath);
            }
            file.Destination = this;
            _files[file.RelativePath.ToUpperInvariant()] = file;
        }

        /// <summary>
        /// Gets the type of the destination.
        /// </summary>
        /// <value>The type of the destination.</value>
        public QualifiedDestinationType DestinationType { get; private set; }

        public override string ToString()
        {
            return string.Format("{0} - {1} files", Lookup.GetValue(), _files.Count);
        }
    }
}

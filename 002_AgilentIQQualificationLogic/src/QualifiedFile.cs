using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using Agilent.IQ.Common;
using Agilent.IQ.Common.Lookups;
using Agilent.IQ.QualificationLogic.Results;

namespace Agilent.IQ.QualificationLogic {
    /// <summary>
    /// Represents a file for in IQ product.
    /// </summary>
    public class QualifiedFile : IQualifiable {
        private List<IFileCheck> _fileChecks = new List<IFileCheck>();

        /// <summary>
        /// Initializes a new instance of the <see cref="QualifiedFile"/> class.
        /// </summary>
        /// <param name="path">The path relative to the root of its <see cref="QualifiedDestination"/>.</param>
        public QualifiedFile(string path) {
            // Null is reported separately from blank so callers get ArgumentNullException rather
            // than ArgumentException.
            if (path == null) throw new ArgumentNullException("path");
            if (Utility.IsNullOrWhiteSpace(path)) throw new ArgumentException("cannot be empty or whitespace", "path");
            if (path.IndexOfAny(Path.GetInvalidPathChars()) >= 0) throw new ArgumentException("cannot invalid path characters", "path");
            RelativePath = path;
        }

        /// <summary>
        /// Performs qualification using the information associated with this instance.
        /// </summary>
		/// <param name="statusReport">Reports impending operations so the user easily see what type of info they are about to receive.</param>
		/// <param name="qualifyWorker">Background worker running the qualification.</param>
		/// <param name="e">Used to cancel the process.</param>
        /// <returns>Information that describes the results of the file qualification.</returns>
        public QualifiedFileResults Qualify(LogStatusReport statusReport, BackgroundWorker qualifyWorker, DoWorkEventArgs e) {
            string fullPath = this.FullPath;
                        
			// For a destination ending in "\assembly" with a relative path starting "gac", a
			// missing file is looked up again under the .NET 4 or later GAC root, keeping the same
			// relative path.
			if (this.Destination.Lookup.GetValue().ToLower().EndsWith("\\assembly") && this.RelativePath.ToLower().StartsWith("gac"))
			{
				if(!File.Exists(fullPath))
				{
					fullPath = Path.Combine(Utility.GetDotNet4orGreaterGACPathAsLookup(Utility.GetWindowsPath()).GetValue(), this.RelativePath);
				}
			}
			// Only SYS destinations handle WOW64 redirection; every other type just tests
			// File.Exists once.
			IntPtr oldValue = new IntPtr();
			bool revertAfterChecks = false;
			if(this.Destination.DestinationType == QualifiedDestinationType.SYS)
			{
				// file redirection issues
				if (Environment.Is64BitOperatingSystem && !Environment.Is64BitProcess)
				{
					// A 32-bit process on a 64-bit OS is redirected away from the native system
					// folder, so the first test runs with redirection turned off.
					NativeMethods.Wow64DisableWow64FsRedirection(ref oldValue);

					// ok to enumerate directory
					if (File.Exists(fullPath))
					{
						// Redirection stays off until the file checks below have run, so they
						// read the native file that was found.
						revertAfterChecks = true;
					}
					else
					{
						// restore to enumerate to check in the common directory
						NativeMethods.Wow64RevertWow64FsRedirection(ref oldValue);
						// Second test with redirection restored, so a file found only in the
						// redirected 32-bit location still counts as present.
						if(  ! File.Exists(fullPath) )
						{
							// A missing file returns at once with no file checks run and no
							// version data, and the only reason is FileMissing.
							return new QualifiedFileResults(fullPath, QualificationStatus.Fail, false, null, null, FileCheckFailType.FileMissing.ToString());
						}
					}
				}
				else
				{
					if(  ! File.Exists(fullPath) )
					{
						return new QualifiedFileResults(fullPath, QualificationStatus.Fail, false, null, null, FileCheckFailType.FileMissing.ToString());
					}
				}
			}
			else
			{
				if (!File.Exists(fullPath))
				{
					return new QualifiedFileResults(fullPath, QualificationStatus.Fail, false, null, null, FileCheckFailType.FileMissing.ToString());
				}
			}
            
            List<FileCheckResults> fileChecks = new List<FileCheckResults>();
            QualificationStatus status = QualificationStatus.Pass;
            // Each check sees the path after the GAC and redirection handling above; any non-pass
            // result fails the file.
            try {
                foreach (IFileCheck check in FileChecks) {
                    FileCheckResults checkResults = check.Qualify(fullPath);
                    fileChecks.Add(checkResults);
                    status = status.Combine(checkResults.Status);
                }
            } finally {
                if (revertAfterChecks) NativeMethods.Wow64RevertWow64FsRedirection(ref oldValue);
            }
            //strange thing - for version check we want the version plus the file checks pass fail.
            QualifiedFileResults results = new QualifiedFileResults(fullPath, status);
            //apparently old checksums returned the expected as actual - so this does not work
            //also in bad cases where a file is missing multiple checks fail which is less meaningful.
            foreach (var fileCheck in fileChecks) {
                // Descriptions are matched against the Strings resources, so changing those texts
                // stops the reasons and version fields being filled in.
                if (fileCheck.Description == Strings.FileVersionCheckDescription) {
                    // A version check result is assumed to be a FileLookupCheckResult; any other
                    // type leaves versionResult null and throws on the next line.
                    var versionResult = fileCheck as FileLookupCheckResult;
                    results.ExpectedVersion = versionResult.Expected;
                    results.ActualVersion = versionResult.Actual;
                    if (fileCheck.Status == QualificationStatus.Fail) {
                        if (!string.IsNullOrEmpty(results.Reason))
                        {
                            results.Reason = results.Reason + ", " + FileCheckFailType.VersionMismatch.ToString();
                        }
                        else
                        {
                            results.Reason = FileCheckFailType.VersionMismatch.ToString();
                        }
                    }
                } else if (fileCheck.Status == QualificationStatus.Fail && fileCheck.Description == Strings.OldChecksumCheckDescription) {
                    if (!string.IsNullOrEmpty(results.Reason))
                    {
                        results.Reason = results.Reason + ", " + FileCheckFailType.ChecksumMismatch.ToString();
                    }
                    else
                    {
                        results.Reason = FileCheckFailType.ChecksumMismatch.ToString();
                    }
                }
                else if (fileCheck.Description == Strings.ComRegistrationCheckDescription) {
                    results.ComRegistrationCheck = true;
                    
                    if (fileCheck.Status == QualificationStatus.Fail)
                    {                        
                        if (!string.IsNullOrEmpty(results.Reason))
                        {
                            results.Reason = results.Reason + ", " + FileCheckFailType.NotRegistered.ToString();
                        }
                        else
                        {
                            results.Reason = FileCheckFailType.NotRegistered.ToString();
                        }
                    }
                    else if (fileCheck.Status == QualificationStatus.Pass)
                    {
                        if (!string.IsNullOrEmpty(results.Reason))
                        {
                            results.Reason = results.Reason + ", " + FileCheckFailType.FileRegistered.ToString();
                        }
                        else
                        {
                            results.Reason = FileCheckFailType.FileRegistered.ToString();
                        }
                    }
                }
                results.AddFileCheckResult(fileCheck);
            }
            return results;
        }

        #region IQualifiable Members

        IQualificationResult IQualifiable.Qualify(LogStatusReport statusReport, BackgroundWorker qualifyWorker, DoWorkEventArgs e) {
            return this.Qualify(statusReport, qualifyWorker, e);
        }

        #endregion

        /// <summary>
        /// Updates with the information from this file instance.
        /// </summary>
        /// <param name="other">The other.</param>
        public void Update(QualifiedFile other) {
            if (other == null) throw new ArgumentNullException("other");
            // Update replaces the checks outright rather than merging, and keeps the incoming
            // check instances, which are then shared with the other file.
            if (_fileChecks.Count > 0) _fileChecks.Clear();
            foreach (var check in other.FileChecks) {
                _fileChecks.Add(check);
            }
        }
        /// <summary>
        /// Removes the file checks.
        /// </summary>
        public void RemoveFileChecks()
        {
            if (_fileChecks == null) return;
            if (_fileChecks.Count > 0) _fileChecks.Clear();
        }
        /// <summary>
        /// Adds a check instance.
        /// </summary>
        /// <param name="check">The check object handle.</param>
        /// <exception cref="System.ArgumentNullException"><paramref name="check"/> is null.</exception>
        public void AddFileCheck(IFileCheck check) {
            if (check == null) throw new ArgumentNullException("check");
            _fileChecks.Add(check);
        }

        #region Public Properties
        /// <summary>
        /// Gets the relative path that makes up the path of the file.
        /// </summary>
        /// <value>The relative path.</value>
        public string RelativePath { get; private set; }

        /// <summary>
        /// Gets the fully qualified path where the file is located, built by combining the path of the owning <see cref="QualifiedDestination"/> with the <see cref="RelativePath"/> property.
        /// </summary>
        /// <value>The destination path.</value>
        protected string FullPath {
            // Throws if Destination is null, so a file must be added to a destination before
            // Qualify or FullPath is used.
            get { return Path.Combine(Destination.Lookup.GetValue(), this.RelativePath); }
        }
        /// <summary>
        /// Gets a collection of this file's file checks.
        /// </summary>
        /// <value>The file checks.</value>
        public IEnumerable<IFileCheck> FileChecks {
            get {
                return _fileChecks.AsReadOnly();
            }
        }		
        /// <summary>
        /// Gets or sets the parent destination.
        /// </summary>
        /// <value>The destination.</value>
        /// <remarks>Internal for unit testing.</remarks>
        internal QualifiedDestination Destination { get; set; }
        #endregion
        public override string ToString() {
            return string.Format("{0} - {1} checks", this.RelativePath, _fileChecks.Count);
        }
    }
}

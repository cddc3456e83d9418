using System;
using System.IO;
using Agilent.IQ.Common.Lookups;

namespace Agilent.IQ.ReferenceFileLoader
{
   /// <summary>
    /// Detects the installed version of a product by the existence (or non-existence) of a file
    /// </summary>
    /// <remarks>This class effectively abstracts the concept of a row from the ref file section
    /// -- which is defined as a class tag, a file path lookup tag, and a boolean (or bool-like) value
    /// for whether the file should exist or not.  Some sections allow this boolean value to be specified with
    /// strings ("True", "False", "Y", "N"), while others allow only numbers (1, 0, -1).</remarks>
    public class FilePresenceProductDetection : IProductSearchItem
    {
        /// <summary></summary>
        /// <param name="pathLookup">lookup for the path to the file to check</param>
        /// <param name="shouldExist">whether or not the file should exist</param>
        public FilePresenceProductDetection(IValueLookup<string> pathLookup, bool shouldExist)
        {
            // The path is not resolved until ProductIsInstalled runs, so a lookup can be built
            // before its source exists.
            if (pathLookup == null) throw new ArgumentNullException("pathLookup");

            PathLookup = pathLookup;
            FileShouldExist = shouldExist;
        }

        #region IProductSearchItem Implementation
        /// <summary>
        /// Checks if the file table item represents an installed product or not
        /// </summary>
        /// <returns></returns>
        public bool ProductIsInstalled()
        {
            // Comparing against FileShouldExist lets one row require absence: a row with
            // shouldExist false passes only when the file is missing.
            return File.Exists(PathLookup.GetValue()) == FileShouldExist;
        }

        /// <summary>
        /// Provides a description of the file table item for debugging
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // The text reflects the expected state, not the result of the check.
            return string.Format("Check if file '{0}' {1}", PathLookup.ToString(), FileShouldExist ? "exists" : "does not exist");
        }
        #endregion

        #region Properties
        /// <summary>
        /// The lookup result for the path to the file
        /// </summary>
        public IValueLookup<string> PathLookup
        {
            get;
            private set;
        }

		/// <remarks>it's actually a bool like thing, could be number or string depending on the field</remarks>
        public bool FileShouldExist
        {
            get;
            private set;
        }
        #endregion
    }
}

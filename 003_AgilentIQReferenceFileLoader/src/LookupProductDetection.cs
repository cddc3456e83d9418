using System;
using Agilent.IQ.Common.Lookups;

namespace Agilent.IQ.ReferenceFileLoader {

    /// <summary>
    /// Class to represent a product detection check that involves getting the product name out of a lookup and comparing it to
    /// an expected value
    /// </summary>
    public class LookupProductDetection : IProductSearchItem {

        /// <summary>
        /// Sets up an object to do a product detection based on a lookup and an expected value
        /// </summary>
        /// <param name="lookup">Lookup to get the product name out of</param>
        /// <param name="expected">Product name expected in the lookup</param>
        public LookupProductDetection(IValueLookup<string> lookup, string expected) {
            // Only the lookup is required; a null expected value is accepted and then matches only
            // a lookup that also returns null.
            if (null == lookup) { throw new ArgumentNullException("lookup"); }
            this.Lookup = lookup;
            // Both values are fixed after construction, so repeated calls to ProductIsInstalled
            // differ only if the lookup's result changes.
            this.ExpectedValue = expected;
        }

        /// <summary>
        /// Lookup used to get the product name
        /// </summary>
        public IValueLookup<string> Lookup { get; private set; }

        /// <summary>
        /// Expected product name
        /// </summary>
        public string ExpectedValue { get; private set; }

        /// <summary>
        /// Runs a case-sensitive string compare to see if the lookup is the same as the expected value
        /// </summary>
        /// <returns>True if the lookup value equals the expected value</returns>
        public bool ProductIsInstalled() {
            // Retrieve the lookup value
            string lookupValue = this.Lookup.GetValue();
            // Ordinal comparison is case- and culture-sensitive on raw characters, so "App" and
            // "app" do not match; two nulls compare equal.
            return string.Equals(lookupValue, this.ExpectedValue, StringComparison.Ordinal);
        }

        /// <summary>
        /// Provides a human readable list of this lookup detection case
        /// </summary>
        /// <returns>A human readable list of this case</returns>
        public override string ToString() {
            // The expected value is formatted as-is, so a null expected value shows as an empty
            // string.
            return string.Format("Check if lookup ({0}) equals {1}", this.Lookup.ToString(), this.ExpectedValue);
        }
    }
}

namespace Agilent.IQ.Common.Lookups {
    using System;
    using System.Linq;

    /// <summary>
    /// Represents a lookup for an XPath inside an XML file.
    /// </summary>
    public class XmlLookup : IValueLookup<string> {

        /// <summary>
        /// Instantiates a new <see cref="XmlLookup"/> object.
        /// </summary>
        /// <param name="absolutePath">The file on which to evaluate the supplied XPath.</param>
        /// <param name="xpath">XPath expression to evaluate against the input file.</param>
        public XmlLookup(string absolutePath, string xpath) {
            // The path is stored without validation; a bad path only fails when GetValue is
            // called.
            this.FilePath = absolutePath;
            // An empty or null xpath throws here, from the XmlFileLookup constructor.
            Lookup = new XmlFileLookup(xpath);
        }

        /// <summary>
        /// Gets the result of the supplied XPath expression against an XML file, as a string. If the path
        /// does not exist in the input XML file, null is returned.
        /// </summary>
        /// <returns>the evaluated value of the XPath query, or null.</returns>
        public string GetValue() {
            return Lookup.GetValue(FilePath);
        }

        /// <summary>
        /// Determines whether the supplied object is equal to this one.
        /// </summary>
        public override bool Equals(object obj) {
            XmlLookup other = obj as XmlLookup;
            if (other == null) return false;

            // File paths compare without case, matching the Windows file system; XPath equality is
            // delegated to XmlFileLookup.
            return (string.Equals(FilePath, other.FilePath, StringComparison.OrdinalIgnoreCase) && Lookup.Equals(other.Lookup));
        }

        /// <summary>
        /// Calculates a hash code for this object.
        /// </summary>
        public override int GetHashCode() {
            return Utility.CalculateHashCode(Lookup, FilePath == null ? null : FilePath.ToUpperInvariant());
        }

        /// <summary>
        /// Gets a string representation of this object.
        /// </summary>
        public override string ToString() {
            return string.Format("{0}: {1}", this.FilePath, Lookup.ToString());
        }

        XmlFileLookup Lookup { get; set; }
        public string FilePath { get; private set; }
    }
}

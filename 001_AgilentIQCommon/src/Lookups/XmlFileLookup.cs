namespace Agilent.IQ.Common.Lookups {
    using System;
    using System.Xml.XPath;

    /// <summary>
    /// Represents an XPath lookup.
    /// </summary>
    public class XmlFileLookup : IFileValueLookup<string> {

        /// <summary>
        /// Instantiates a new <see cref="XmlFileLookup"/>.
        /// </summary>
        /// <param name="xpath">XPath to evaluate.</param>
        /// <exception cref="ArgumentNullException"><paramref name="xpath"/> is null.</exception>
        /// <exception cref="ArgumentException"><paramref name="xpath"/> is empty.</exception>
        public XmlFileLookup(string xpath) {
            // The expression is checked only for null or empty; its syntax is checked when it is
            // evaluated.
            Validate.IsNotNullOrEmpty(xpath, "xpath");
            XPath = xpath;
        }

        /// <summary>
        /// Gets the result of an XPath on the supplied XML input file.
        /// </summary>
        /// <param name="fileName">The XML file to evaluate.</param>
        /// <returns>The evaluated result of the XPath query, as a string.</returns>
        public string GetValue(string fileName) {
            // The file is reopened and reparsed on every call, so the result follows the file's
            // current contents.
            return Utility.EvaluateXPath(fileName, XPath).ToString();
        }

        /// <summary>
        /// Determines if a specified object is equal to this one.
        /// </summary>
        public override bool Equals(object obj) {
            XmlFileLookup other = obj as XmlFileLookup;
            if (other == null) return false;

            // XPath is case-sensitive, so the expressions compare ordinally, as the hash code does.
            return string.Equals(XPath, other.XPath, StringComparison.Ordinal);
        }

        /// <summary>
        /// Creates a hash code for this object.
        /// </summary>
        public override int GetHashCode() {
            return Utility.CalculateHashCode(XPath);
        }

        /// <summary>
        /// Gets a string representation of this object.
        /// </summary>
        public override string ToString() {
            return XPath;
        }

        public string XPath { get; private set; }
    }
}

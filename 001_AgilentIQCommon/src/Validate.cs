namespace Agilent.IQ.Common {
    using System;

    /// <summary>
    /// Wrapper for validation stuff.
    /// </summary>
	public static class Validate {

        /// <summary>
        /// Validates the input string and throws an exception if it's null or zero length.
        /// </summary>
        public static void IsNotNullOrEmpty(string value, string paramName) {
            // Null and empty input throw different exception types, so callers can tell them
            // apart.
            if (value == null) throw new ArgumentNullException(paramName);
            if (value.Length == 0) throw new ArgumentException("cannot be an empty string", paramName);
        }
    }
}

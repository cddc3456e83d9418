namespace Agilent.IQ.Common {

    using System;
    using System.Collections.Generic;
    using System.Text;
    using System.ComponentModel;

    /// <summary>
    /// Provides consolidated P/Invoke methods for use with existing MSI interfaces.
    /// </summary>
    public static class MsiMethods {

        /// <summary>
        /// A GUID in braced form is 38 characters; the extra slot holds the native terminator, so
        /// every product, feature and parent code fits without regrowing the buffer.
        /// </summary>
        const int GUID_LENGTH = 39;

        /// <summary>
        /// Gets the product codes for all products that are advertised or installed. Managed wrapper around the native Win32 method.
        /// </summary>
        /// <exception cref="Win32Exception">All MSI errors are mapped into Win32 exceptions.</exception>
        /// <returns>An array containing ProductCodes found by iteratively calling the native Win32 enumerator.</returns>
        public static string[] GetInstalledProducts() {
            // The index must start at zero and rise by one per call, because the enumerator walks
            // its list by consecutive indexes and returns ERROR_NO_MORE_ITEMS past the end.
            int iterator = 0;
            int retVal;
            StringBuilder productCode = new StringBuilder(GUID_LENGTH);
            List<string> foundProducts = new List<string>();

            do {
                // The same buffer is refilled on every call, so each result is copied out with
                // ToString before the next call overwrites it.
                retVal = NativeMethods.MsiEnumProducts(iterator++, productCode);
                switch (retVal) {
                    case NativeMethods.ERROR_SUCCESS:
                        foundProducts.Add(productCode.ToString());
                        break;
                    // ERROR_NO_MORE_ITEMS ends the enumeration normally; a machine with no products
                    // yields an empty array.
                    case NativeMethods.ERROR_NO_MORE_ITEMS:
                        return foundProducts.ToArray();
                    default:
                        // Any code other than success or end of list stops the enumeration and
                        // discards the partial results.
                        throw new Win32Exception(retVal);
                }
            }
            while (retVal != NativeMethods.ERROR_NO_MORE_ITEMS);

            return foundProducts.ToArray();
        }

        /// <summary>
        /// Returns the product ID of any versions of the specified product registered for PATCH targeting. Managed wrapper around the native Win32 method.
        /// </summary>
        /// <param name="upgradeCode">Upgrade Code of the product in question.</param>
        /// <exception cref="ArgumentException">Thrown if the upgradeCode is invalid.</exception>
        /// <exception cref="Win32Exception">All other MSI errors are mapped into Win32 exceptions.</exception>
        /// <returns>An array of string ProductIDs.</returns>
        public static string[] GetInstalledVersions(string upgradeCode) {
            int retVal;
            StringBuilder productCode = new StringBuilder(GUID_LENGTH);
            List<string> foundProducts = new List<string>();
            int iterator = 0;
            do {
                // The second argument is reserved and passed as zero; the index follows the same
                // consecutive rule as product enumeration.
                retVal = NativeMethods.MsiEnumRelatedProducts(upgradeCode, 0, iterator++, productCode);
                switch (retVal) {
                    case NativeMethods.ERROR_SUCCESS:
                        foundProducts.Add(productCode.ToString());
                        break;
                    case NativeMethods.ERROR_NO_MORE_ITEMS:
                        return foundProducts.ToArray();
                    case NativeMethods.ERROR_INVALID_PARAMETER:
                        throw new ArgumentException("MsiEnumRelatedProducts reports that the upgrade code is invalid", "upgradeCode");
                    default:
                        throw new Win32Exception(retVal);
                }
            }
            while (retVal != NativeMethods.ERROR_NO_MORE_ITEMS);
            return foundProducts.ToArray();
        }

        /// <summary>
        /// Returns the names of the features associated with a given product. Managed wrapper around the native Win32 method.
        /// </summary>
        /// <param name="product">Product ID of the product to evaluate.</param>
        /// <exception cref="Win32Exception">Thrown if the MSI returns an unexpected error.</exception>
        /// <returns>An array of strings containing the feature IDs, or unexpected error.</returns>
        public static string[] GetFeaturesForProduct(string product) {
            int retVal;
            int iterator = 0;
            StringBuilder feature = new StringBuilder(GUID_LENGTH);
            StringBuilder parent = new StringBuilder(GUID_LENGTH);
            List<string> foundFeatures = new List<string>();

            do {
                // The parent buffer is required by the native call but its contents are ignored;
                // only feature names are collected.
                retVal = NativeMethods.MsiEnumFeatures(product, iterator++, feature, parent);
                switch (retVal) {
                    case NativeMethods.ERROR_SUCCESS:
                        foundFeatures.Add(feature.ToString());
                        break;
                    case NativeMethods.ERROR_NO_MORE_ITEMS:
                        return foundFeatures.ToArray();
                    case NativeMethods.ERROR_INVALID_PARAMETER:
                        throw new ArgumentException("product ID not accepted by MsiEnumFeatures", "product");
                    default:
                        throw new Win32Exception(retVal);
                }
            }
            while (retVal != NativeMethods.ERROR_NO_MORE_ITEMS);

            return foundFeatures.ToArray();
        }

        /// <summary>
        /// Gets the value of a given property for a given product.
        /// </summary>
        /// <param name="productCode">ID of the product to evalute.</param>
        /// <param name="property">Name of the property to evaluate.</param>
        /// <returns>String representation of the property value, or null if the property is not found.</returns>
        public static string GetProductProperty(string productCode, string property) {
            // The buffer starts at default capacity and grows only when the native call reports
            // ERROR_MORE_DATA.
            StringBuilder buffer = new StringBuilder();
            int retVal;

            do {
                int bufSize = buffer.Capacity;
                // bufSize goes in as the capacity and comes back as the length needed, excluding
                // the terminator. A 40-character value returns 40, so capacity 41 is reserved
                // before the retry.
                retVal = NativeMethods.MsiGetProductInfo(productCode, property, buffer, ref bufSize);

                switch (retVal) {
                    case NativeMethods.ERROR_SUCCESS:
                        return buffer.ToString();
                    case NativeMethods.ERROR_MORE_DATA:
                        buffer.EnsureCapacity(bufSize + 1);
                        break;
                    // Every other return, including an unknown product or property, yields null
                    // rather than an exception.
                    default:
                        // no other returns are documented, so assume the property doesn't exist
                        return null;
                }
            }
            while (retVal == NativeMethods.ERROR_MORE_DATA);

            return buffer.ToString();
        }

        /// <summary>
        /// Gets the installation state for a particular product.
        /// </summary>
        /// <param name="productCode">ID (GUID) of product to query.</param>
        /// <returns>Enumerated installation state.</returns>
        public static MsiInstallState QueryProductState(string productCode) {
            // A null code is rejected before the native call, so it never reaches MSI as an empty
            // string.
            if (productCode == null)
                throw new ArgumentNullException("productCode");

            // The native return value is cast straight to the enum, so any state code MSI adds
            // maps to an unnamed enum value instead of throwing.
            MsiInstallState result = (MsiInstallState)NativeMethods.MsiQueryProductState(productCode);

            // An invalid argument comes back as a state value, not an error code, so it is turned
            // into an exception here to keep it apart from real states.
            if (result == MsiInstallState.InvalidArg) {
                throw new ArgumentException("MsiQueryProductState reported an invalid argument", "productCode");
            }

            return result;
        }
    }
}

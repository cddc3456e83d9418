namespace Agilent.Utils.IQTUtility
{
    using System;
    using System.Collections.Generic;
    using System.Text;

    /// <summary>
    /// Msi Methods
    /// </summary>
    internal static class MsiMethods
    {
        /// <summary>
        /// Maximum length of guid
        /// </summary>
        private const int MAX_GUID_LENGTH = 39;

        /// <summary>
        /// Retrieves the specified property from the Product if advertised or installed.
        /// </summary>
        /// <param name="product">
        /// An installer product string of up to 38 characters that uniquely specifies the 
        /// product to be queried. Note that the argument is a product code string that is 
        /// enclosed in square brackets. Registry-suppressed components are identified by 
        /// a product descriptor (also known as qualified component) as input. For more 
        /// information about string formats, see the descriptions for ::MSIHANDLE and 
        /// ::LPCTSTR in the Windows Data Types topic.
        /// </param>
        /// <param name="property">
        /// A string that identifies the product property to retrieve. For a list of 
        /// predefined properties, see Property Reference.
        /// </param>
        /// <returns>
        /// The product property value.
        /// </returns>
        public static string GetProductProperty(string product, string property)
        {
            // A new StringBuilder has Length 0, so the first call reports an empty buffer and a
            // non-empty value comes back as ERROR_MORE_DATA. Each retry doubles the capacity, 256
            // to 512 and so on, and passes it as the buffer size.
            StringBuilder value = new StringBuilder(256);
            int length = value.Length;
            int result = NativeMethods.MsiGetProductInfo(product, property, value, ref length);

            while (result == NativeMethods.ERROR_MORE_DATA)
            {
                value.EnsureCapacity(value.Capacity * 2);
                length = value.Capacity;
                result = NativeMethods.MsiGetProductInfo(product, property, value, ref length);
            }

            // Return codes not listed here, as well as success, return the buffer contents.
            switch (result)
            {
                case NativeMethods.ERROR_INVALID_PARAMETER: // or ERROR_INVALID_DATA if the package provided is invalid.
                    throw new ArgumentException("product or property is invalid");
                case NativeMethods.ERROR_BAD_CONFIGURATION:
                    throw new InvalidOperationException("MsiEnumRelatedProducts returned ERROR_BAD_CONFIGURATION: The configuration data is corrupt");
                case NativeMethods.ERROR_UNKNOWN_PRODUCT:
                    throw new ArgumentException("Unknown Product ID", "product");
                case NativeMethods.ERROR_UNKNOWN_PROPERTY:
                    throw new ArgumentException("Unknown property", "property");
                default: // success
                    return value.ToString();
            }
        }

        /// <summary>
        /// Gets the related products.
        /// </summary>
        /// <param name="upgradeCode">The upgrade code.</param>
        /// <returns>Related products.</returns>
        public static IEnumerable<string> GetRelatedProducts(string upgradeCode)
        {
            // 39 leaves room for a braced GUID of 38 characters and its terminator. Enumeration
            // moves one index at a time and stops at the first non-zero result.
            // ERROR_NO_MORE_ITEMS is the normal end, and an unlisted code also returns what was
            // gathered so far.
            StringBuilder productCode = new StringBuilder(MAX_GUID_LENGTH);
            var productCodes = new List<string>();
            uint index = 0;
            int result;

            do
            {
                result = NativeMethods.MsiEnumRelatedProducts(upgradeCode, 0, index++, productCode);
                if (result == NativeMethods.ERROR_SUCCESS)
                {
                    productCodes.Add(productCode.ToString());
                }
            }
            while (result == NativeMethods.ERROR_SUCCESS);

            switch (result)
            {
                case NativeMethods.ERROR_SUCCESS:
                case NativeMethods.ERROR_NO_MORE_ITEMS:
                    return productCodes;
                case NativeMethods.ERROR_NOT_ENOUGH_MEMORY:
                    throw new InvalidOperationException("ERROR_NOT_ENOUGH_MEMORY returned");
                case NativeMethods.ERROR_INVALID_PARAMETER:
                    throw new ArgumentException("upgradeCode");
                case NativeMethods.ERROR_BAD_CONFIGURATION:
                    throw new InvalidOperationException("MsiEnumRelatedProducts returned ERROR_BAD_CONFIGURATION: The configuration data is corrupt");
                default: // unexpected return
                    return productCodes;
            }
        }

        /// <summary>
        /// Tells you wheter the given product is installed or not.
        /// </summary>
        /// <param name="productCode">The product code.</param>
        /// <returns>True if installed, or False otherwise.</returns>
        public static bool IsProductInstalled(string productCode)
        {
            // Only INSTALLSTATE_DEFAULT counts as installed. Any other state, such as advertised
            // or absent, returns false.
            return NativeMethods.INSTALLSTATE.INSTALLSTATE_DEFAULT == NativeMethods.MsiQueryProductState(productCode);
        }
    }
}

/*
 * Reports a product as installed when a registry key can be opened, using a path built from the
 * hive's name plus the key string. Both values are checked when the object is built and cannot
 * change afterwards, and ToString describes the same check.
 */
using System;
using Microsoft.Win32;
using Agilent.IQ.Common;

namespace Agilent.IQ.ReferenceFileLoader
{
    /// <summary>
    /// Object to check whether a certain registry key exists.
    /// </summary>
    public class RegistryKeyPresenceProductDetection : IProductSearchItem
    {
        #region ctor
        public RegistryKeyPresenceProductDetection(RegistryKey hive, string registryKey)
        {
            if (hive == null)
                throw new ArgumentNullException("hive");
            Validate.IsNotNullOrEmpty(registryKey, "registryKey");

            Hive = hive;
            RegistryKey = registryKey;
        }
        #endregion

        #region IProductSearchItem Members
        /// <summary>
        /// Detection engine for whether the product is installed.
        /// </summary>
        public bool ProductIsInstalled()
        {
            try
            {
                // For example, hive HKEY_LOCAL_MACHINE with key SOFTWARE\X gives
                // HKEY_LOCAL_MACHINE\SOFTWARE\X; any non-null key opened counts as installed and
                // is disposed at once.
                using (RegistryKey key = Utility.Open64Or32bitRegistryKey(Hive.ToString() + 
                    @"\" + RegistryKey))
                    return (key != null);
            }
            catch (ArgumentException)
            {
                // An ArgumentException from the lookup means not installed; other exceptions still
                // propagate.
                return false;
            }
        }
        #endregion

        #region properties

        public string RegistryKey { get; private set; }

        public RegistryKey Hive { get; private set; }

        #endregion

        public override string ToString()
        {
            return String.Format("Check if registry key '{0}\\{1}' exists", 
                Hive, RegistryKey);
        }
    }
}

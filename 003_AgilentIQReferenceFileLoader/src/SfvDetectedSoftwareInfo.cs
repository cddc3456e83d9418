using System;

namespace Agilent.IQ.ReferenceFileLoader
{
    /// <summary>
    /// This class is used to create an XML structure that details the
    /// applications and patches found on the installed platform.
    /// </summary>
    public class SfvDetectedSoftwareInfo
    {
        #region Public API
        /// <summary>
        /// Created once; products are only appended, never removed.
        /// </summary>
        private ProductCollection _detectedSoftwares = new ProductCollection();

        public ProductCollection DetectedSoftwares
        {
            get { return _detectedSoftwares; }
        }

        public void AddProduct(Product product)
        {
            // Rejects null so every entry in DetectedSoftwares is a real product.
            if (product == null) throw new ArgumentNullException("product");
            _detectedSoftwares.Add(product);
        }

        #endregion
    }
}

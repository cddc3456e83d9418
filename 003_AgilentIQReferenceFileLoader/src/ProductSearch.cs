using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

using Agilent.IQ.Common;

namespace Agilent.IQ.ReferenceFileLoader
{
    /// <summary>
    /// Specifies all information necessary for finding/qualifying the presence of a product decomposed into
    /// several pieces, such as the executable, hardware, and file information
    /// </summary>
    public class ProductSearch
    {
        public ProductSearch(string refFile, IProductSearchItem search) : this(refFile, null, new IProductSearchItem[] { search }) { }

        [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "d", Justification = "dName is a legacy name")]
        public ProductSearch(string refFile, string dName, IProductSearchItem search) : this(refFile, dName, new IProductSearchItem[] { search }) { }

        /// <summary>
        /// Constructor that takes a list of search items
        /// </summary>
        /// <param name="refFile">The reference file that generated this product manifest</param>
        /// <param name="dName">The product's IQ name</param>
        /// <param name="searches">Any number of search items</param>
        [SuppressMessage("Microsoft.Naming", "CA1704:IdentifiersShouldBeSpelledCorrectly", MessageId = "d", Justification = "dName is a legacy name")]
        public ProductSearch(string refFile, string dName, IEnumerable<IProductSearchItem> searches)
        {
            Validate.IsNotNullOrEmpty(refFile, "refFile");
            // A missing dName is stored as an empty string, so DName is never null.
            dName = dName ?? "";

            if (searches == null) throw new ArgumentNullException("searches");

            Searches = new List<IProductSearchItem>();
            // The search list is copied, so later changes to the caller's sequence do not affect
            // this object.
            foreach (IProductSearchItem search in searches)
            {
                if (search == null) throw new ArgumentException("cannot contain null items", "searches");
                Searches.Add(search);
            }

            ReferenceFile = refFile;
            DName = dName;
        }

        public bool ProductIsInstalled()
        {
            // All items must pass; an empty search list counts as installed.
            bool ret = true;
            foreach (IProductSearchItem search in Searches)
            {
                // Non-short-circuit &= runs every search item even after one has failed.
                ret &= search.ProductIsInstalled();
            }

            return ret;
        }
        
        public override string ToString()
        {
            return ReferenceFile;
        }
        #region Properties
        public string ReferenceFile                { get; private set; }
        public string DName                        { get; private set; }
        private List<IProductSearchItem> Searches  { get; set; }
        #endregion
    }
}

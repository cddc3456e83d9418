using System;
using Agilent.IQ.QualificationLogic;

namespace Agilent.IQ.ReferenceFileLoader
{
    /// <summary>
    /// Stores information extracted from a product manifest to represent
    /// a product that has already been installed on the qualified
    /// platform.
    /// </summary>
    public class Product
    {
        /// <summary>
        /// Collections are created up front and exposed read-only, so they are never null.
        /// </summary>
        private PatchCollection _patches = new PatchCollection();
        private AddOnCollection _addOns = new AddOnCollection();

        public string Identifier { get; set; }
        public string Name { get; set; }
        public string Version { get; set; }

        public void AddPatch(ManifestPatchInfo patch)
        {
            // Null entries are rejected so consumers of the collections need not check for them.
            if (patch == null) throw new ArgumentNullException("patch");
            _patches.Add(patch);
        }

        public void AddAddOn(ManifestPatchInfo addOn)
        {
            if (addOn == null) throw new ArgumentNullException("addOn");
            _addOns.Add(addOn);
        }

        public PatchCollection Patches
        {
            get { return _patches; }
        }

        public AddOnCollection AddOns
        {
            get { return _addOns; }
        }
    }
}

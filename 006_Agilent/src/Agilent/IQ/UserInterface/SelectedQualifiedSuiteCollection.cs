using System;
using System.Collections.ObjectModel;
using Agilent.IQ.QualificationLogic;

namespace Agilent.IQ.UserInterface
{
    /// <summary>
    /// Suites are keyed by their QualifiedSuite. Adding a second item for the same suite throws
    /// ArgumentException rather than replacing the first.
    /// </summary>
    class SelectedQualifiedSuiteCollection : KeyedCollection<QualifiedSuite, SelectedQualifiedSuite>
    {
        protected override QualifiedSuite GetKeyForItem(SelectedQualifiedSuite item)
        {
            // KeyedCollection asks for a key when an item is added, so a null item fails here with
            // ArgumentNullException.
            if (item == null)
                throw new ArgumentNullException("item");
            return item.Suite;
        }
    }

    class SelectedQualifiedSuite
    {
        ///<summary>
        /// Initializes an instance of <see cref="SelectedQualifiedSuite"/> with the given suite and manifestes.
        ///</summary>
        ///<param name="suite">The suite.</param>
        ///<param name="manifests">A collection of potentially multiple manifests.</param>
        ///<exception cref="ArgumentNullException">When <paramref name="suite"/> or <paramref name="manifests"/> is null.</exception>
        ///<exception cref="ArgumentException">When <paramref name="manifests"/> is empty.</exception>
        public SelectedQualifiedSuite(QualifiedSuite suite,  Collection<QualificationManifest> manifests)
        {
            if (suite == null)
                throw new ArgumentNullException("suite");
            if (manifests == null)
                throw new ArgumentNullException("manifests");
            // Every selected suite must have at least one manifest.
            if (manifests.Count == 0)
                throw new ArgumentException("cannot be an empty collection", "manifests");

            Suite = suite;
            // The caller's collection is kept as given, not copied, so later changes to it appear
            // in Manifests.
            _manifests = manifests;
        }

        /// <summary>Get the suite.</summary>
        public QualifiedSuite Suite { get; private set; }

        /// <summary>Get the collection of manifests.</summary>
        public ReadOnlyCollection<QualificationManifest> Manifests
        {
            get
            {
                // Each call returns a new read-only wrapper over the same list. Callers cannot
                // modify it, but it reflects changes made to the underlying collection.
                return new ReadOnlyCollection<QualificationManifest>(_manifests);
            }
        }

        private Collection<QualificationManifest> _manifests;
    }
}

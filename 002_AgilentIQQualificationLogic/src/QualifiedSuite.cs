using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Agilent.IQ.QualificationLogic.Results;
using System.ComponentModel;

#if CODE_CONVENTION
using System.Diagnostics.CodeAnalysis;
#endif

namespace Agilent.IQ.QualificationLogic
{
    public class QualifiedSuite : IQualifiable
    {
        #region Fields

        private List<QualificationManifest> _manifests = new List<QualificationManifest>();

        #endregion Fields

        #region Constructors

        public QualifiedSuite(string name)
        {
            Common.Validate.IsNotNullOrEmpty(name, "name");
            Name = name;
        }

        public QualifiedSuite(QualificationManifest manifest)
        {
            if (manifest == null) throw new ArgumentNullException("manifest");
            Name = manifest.ProductNameLookup.GetValue();
            AddManifest(manifest);
        }

        #endregion Constructors

        #region Properties

        public string Name { get; set; }
        public ReadOnlyCollection<QualificationManifest> Manifests { get { return _manifests.AsReadOnly(); } }

        #endregion Properties

        #region Public Methods

        /// <summary>
        /// Adds the specfied <see cref="QualificationManifest"/>
        /// </summary>
        public void AddManifest(QualificationManifest manifest)
        {
            if (manifest == null) throw new ArgumentNullException("manifest");
            _manifests.Add(manifest);
        }

        /// <summary>
        /// Qualify the suite, using all the manifests that have been added to this suite.
        /// </summary>
        /// <returns>a <see cref="QualifiedSuiteResult"/> representing the results of the qualification</returns>
        public QualifiedSuiteResult Qualify(LogStatusReport statusReport, BackgroundWorker qualifyWorker, DoWorkEventArgs e)
        {
            return Qualify(_manifests, statusReport, qualifyWorker, e);
        }

        /// <summary>
        /// Qualify the suite, using the specified manifests.
        /// </summary>
        /// <param name="manifests">manifests to qualify - any manifest not previously added to the suite will trigger an <see cref="System.ArgumentException"/></param>
        /// <returns>a <see cref="QualifiedSuiteResult"/> representing the results of the qualification</returns>
        public QualifiedSuiteResult Qualify(IEnumerable<QualificationManifest> manifests, LogStatusReport statusReport, BackgroundWorker qualifyWorker, DoWorkEventArgs e)
        {
            if (manifests == null) throw new ArgumentNullException("manifests");
            if (statusReport == null) throw new ArgumentNullException("statusReport");

            var qualifyFound = false;
            foreach (var manifest in manifests)
            {
                qualifyFound = true;
                if (!_manifests.Contains(manifest)) throw new ArgumentException("one or more manifests to be qualified were not part of this suite");
            }

            if (_manifests.Count == 0) throw new InvalidOperationException("at least one manifest must be added");
            if (!qualifyFound) throw new ArgumentException("must qualify at least one product");

            var overallStatus = QualificationStatus.Pass;
            List<QualificationResult> results = new List<QualificationResult>();

            foreach (var manifest in manifests)
            {
                var manifestResult = manifest.Qualify(statusReport, qualifyWorker, e);
                overallStatus = overallStatus.Combine(manifestResult.Status);
                results.Add(manifestResult);
            }

            var suiteResult = new QualifiedSuiteResult { Name = Name, Status = overallStatus };

            if (qualifyWorker.CancellationPending)
            {
                e.Cancel = true;
                suiteResult.Status = QualificationStatus.Aborted;
            }

            foreach (var result in results) suiteResult.Products.Add(result);
            return suiteResult;
        }

        #endregion Public Methods

        #region Interface implementations

        IQualificationResult IQualifiable.Qualify(LogStatusReport statusReport, BackgroundWorker qualifyWorker, DoWorkEventArgs e) { return Qualify(statusReport, qualifyWorker, e); }

        #endregion
    }
}

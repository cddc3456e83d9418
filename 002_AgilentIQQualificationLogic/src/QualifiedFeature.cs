using System;
using System.Collections.Generic;
using Agilent.IQ.Common;
using Agilent.IQ.QualificationLogic.Results;
using System.ComponentModel;

namespace Agilent.IQ.QualificationLogic
{
    /// <summary>
    /// Provides a way to associate feature IDs from an MSI with qualifiable things.
    /// </summary>
    public class QualifiedFeature : IQualifiable
    {
        internal string ProductCode { get; set; }

        private readonly List<IQualifiable> _generalChecks;

        private readonly List<QualifiedDestination> _destinations;

        public QualifiedFeature(string featureId)
        {
            Validate.IsNotNullOrEmpty(featureId, "featureId");
            _generalChecks = new List<IQualifiable>();
            _destinations = new List<QualifiedDestination>();
            this.FeatureId = featureId;
        }

        public QualifiedFeatureResult Qualify(LogStatusReport statusReport, BackgroundWorker qualifyWorker, DoWorkEventArgs e)
        {
            // The manifest hands on its MsiProductCode before Qualify; without one this throws.
            if (ProductCode == null) throw new InvalidOperationException("Cannot qualify features without specifying the product code");
            //Filter down to paths which are owned by this feature
            List<string> featuresOwnedByProduct = new List<string>(MsiMethods.GetFeaturesForProduct(ProductCode));
            // A feature the installed product does not own passes outright, with no destinations
            // or checks run.
            if (!featuresOwnedByProduct.Contains(this.FeatureId))
            {
                return new QualifiedFeatureResult(QualificationStatus.Pass, this.FeatureId);
            }
            List<QualifiedDestinationResult> destinationResults = new List<QualifiedDestinationResult>();
            QualificationStatus status = QualificationStatus.Pass;
            // Destinations and then general checks are run in the order they were added; any
            // non-pass result makes the feature fail via Combine.
            foreach (var path in this.FileDestinations)
            {
                var result = path.Qualify(statusReport, qualifyWorker, e);
                destinationResults.Add(result);
                status = status.Combine(result.Status);
            }
            List<IQualificationResult> generalCheckResults = new List<IQualificationResult>();
            foreach (var check in this.GeneralChecks)
            {
                var result = check.Qualify(statusReport, qualifyWorker, e);
                generalCheckResults.Add(result);
                status = status.Combine(result.Status);  
            }
            //Now create the feature result and populate with information.
            QualifiedFeatureResult featureResult = new QualifiedFeatureResult(status, this.FeatureId);

            foreach (var result in destinationResults)
            {
                featureResult.Destinations.Add(result);
            }
            // Every general check result is cast to RegistryCheckResult, so a general check that
            // returns any other result type throws an InvalidCastException here.
            foreach (RegistryCheckResult result in generalCheckResults)
            {
                featureResult.GeneralChecks.Add(result);
            }

            return featureResult;
        }

        #region IQualifiable Members

        IQualificationResult IQualifiable.Qualify(LogStatusReport statusReport, BackgroundWorker qualifyWorker, DoWorkEventArgs e) {
            return this.Qualify(statusReport, qualifyWorker, e);
        }

        #endregion

        /// <summary>
        /// Updates the feature with information from the specified feature.
        /// </summary>
        /// <param name="feature">The feature.</param>
        public void Update(QualifiedFeature feature)
        {
            if (feature == null) throw new ArgumentNullException("feature");

            #region Handle paths

            //Update or add any paths in *this* feature instance that are new or present in the instance passed.
            foreach (var destination in feature.FileDestinations)
            {
                bool foundDestination = false;
                // The loop does not stop at the first match, so every matching destination in this
                // feature is updated from the same incoming one.
                foreach (var thisDestination in this.FileDestinations)
                {
                    if (thisDestination.Matches(destination))
                    {
                        //Found a destination that matches so update it with info from the new feature.
                        thisDestination.Update(destination);
                        foundDestination = true;
                    }
                }
                // An unmatched destination is added as the same instance, so it is then shared
                // between both features.
                if (!foundDestination)
                {
                    //Didn't have a match so add it.
                    AddDestination(destination);
                }
            }
            #endregion

            #region Handle general checks

            // General checks are always appended, never matched, so updating with the same feature
            // twice duplicates them.
            foreach (var check in feature.GeneralChecks)
            {
                AddGeneralCheck(check);
            }

            #endregion
        }

        /// <summary>
        /// Determines whether this instance has the same id as the specified feature.
        /// </summary>
        /// <param name="other">The other.</param>
        /// <returns>
        ///   <c>true</c> if this instance has the same id as the specified feature; otherwise, <c>false</c>.
        /// </returns>
        public bool Matches(QualifiedFeature other)
        {
            if (other == null) return false;
            // Feature ids compare ordinal, case-insensitive.
            return (string.Equals(other.FeatureId, this.FeatureId, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Adds a destination (possibly containing files)
        /// </summary>
        /// <param name="destination">The destination.</param>
        /// <exception cref="System.ArgumentNullException">destination is null.</exception>
        public void AddDestination(QualifiedDestination destination)
        {
            if (destination == null) throw new ArgumentNullException("destination");
            _destinations.Add(destination);
        }

        /// <summary>
        /// Adds a general check.
        /// </summary>
        /// <param name="generalCheck">The general check qualifiable.</param>
        /// <exception cref="System.ArgumentNullException">generalCheck is null.</exception>
        public void AddGeneralCheck(IQualifiable generalCheck)
        {
            if (generalCheck == null) throw new ArgumentNullException("generalCheck");
            _generalChecks.Add(generalCheck);
        }

        /// <summary>
        /// Gets the feature identifier.
        /// </summary>
        /// <value>The feature identifier.</value>
        public string FeatureId { get; private set; }

        #region Properties

        /// <summary>
        /// Gets the read-only collection of file destinations.
        /// </summary>
        /// <value>The destinations.</value>
        public IEnumerable<QualifiedDestination> FileDestinations
        {
            // AsReadOnly prevents casting back to the list, but the destinations inside are still
            // mutable.
            get { return _destinations.AsReadOnly(); }
        }
        /// <summary>
        /// Gets the read-only collection of general checks that are not file based.
        /// </summary>
        /// <value>The general checks.</value>
        public IEnumerable<IQualifiable> GeneralChecks
        {
            get { return _generalChecks.AsReadOnly(); }
        }
        #endregion
    }
}

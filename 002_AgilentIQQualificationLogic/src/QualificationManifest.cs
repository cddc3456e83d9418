using System;
using System.Collections.Generic;
using System.Linq;
using Agilent.IQ.Common;
using Agilent.IQ.Common.Lookups;
using Microsoft.Win32;
using System.ComponentModel;
using Agilent.IQ.QualificationLogic.Results;
using Agilent.IQ.QualificationLogic.Checks;

#if CODE_CONVENTION
using System.Diagnostics.CodeAnalysis;
#endif

namespace Agilent.IQ.QualificationLogic
{
    public class QualificationManifest : IQualifiable
    {
        private readonly Dictionary<string, QualifiedFeature> _features = new Dictionary<string, QualifiedFeature>();
        private readonly List<QualifiedDestination> _destinations = new List<QualifiedDestination>();
        private readonly List<IQualifiable> _generalChecks = new List<IQualifiable>();
        private readonly List<ManifestPatchInfo> _patches = new List<ManifestPatchInfo>();
        private readonly List<GacFileCheck> _gacFiles = new List<GacFileCheck>();

        public QualificationManifest(IValueLookup<string> productName, IValueLookup<string> version, IValueLookup<string> installDir)
            : this(productName, version, installDir, null)
        {
        }

        public QualificationManifest(IValueLookup<string> productName, IValueLookup<string> version, IValueLookup<string> installDir, IValueLookup<string> installType)
        {
            ProductNameLookup = productName;
            VersionLookup = version;
            InstallDirLookup = installDir;
            InstallTypeLookup = installType;
        }

        #region Properties

        public string RefFileName { get; set; }
        public string BaseProductFolder { get; set; }

        public IValueLookup<string> ProductNameLookup { get; set; }
        public IValueLookup<string> VersionLookup { get; private set; }
        public IValueLookup<string> InstallDirLookup { get; private set; }
        public IValueLookup<string> InstallTypeLookup { get; set; }

        public string MsiProductCode { get; set; }

        public IEnumerable<QualifiedDestination> FileDestinations { get { return _destinations.AsReadOnly(); } }
        public IEnumerable<QualifiedFeature> Features { get { return _features.Values; } }
        public IEnumerable<GacFileCheck> GacFiles { get { return _gacFiles.AsReadOnly(); } }

        public IEnumerable<IQualifiable> GeneralChecks { get { return _generalChecks.AsReadOnly(); } }
        public IEnumerable<ManifestPatchInfo> Patches { get { return _patches.AsReadOnly(); } }

        #endregion Properties

        #region Qualify

        /// <summary>
        /// The main human-callable method of the api.  This qualifies this manifest (including any features included).
        /// </summary>
        public QualificationResult Qualify(LogStatusReport statusReport, BackgroundWorker qualifyWorker, DoWorkEventArgs e)
        {
            var overallStatus = QualificationStatus.Pass;

            bool comChecksFound = false;

            bool regChecksFound = false;

            string statusText = "Qualifying files...";
            string statusDetail = "...";
            statusReport(StatusReportContext.Manifest, StatusReportSeverity.Info, false, 0, 0, 0, statusText, statusDetail);

            Console.WriteLine(statusText);

            var fileDestinationResults = new List<QualifiedDestinationResult>();
            foreach (var destination in FileDestinations)
            {
                var result = destination.Qualify(statusReport, qualifyWorker, e);
                if (qualifyWorker.CancellationPending)
                {
                    e.Cancel = true;
                    break;
                }
                fileDestinationResults.Add(result);
                overallStatus = overallStatus.Combine(result.Status);
            }

            /***if com check description is in the results list then flag comChecksFound.***/
            foreach (QualifiedDestinationResult destinationResult in fileDestinationResults)
            {
                foreach (QualifiedFileResults file in destinationResult.FileResults)
                {
                    foreach (FileCheckResults check in file.FileChecks)
                    {
                        if (check.Description == Strings.ComRegistrationCheckDescription)
                        {
                            comChecksFound = true;
                            break;
                        }

                    }
                }

            }

            if (GeneralChecks.Count() > 0)
            {
                if (!qualifyWorker.CancellationPending)
                {

                    statusText = "Qualifying Registry Entries...";
                    statusDetail = "...";
                    statusReport(StatusReportContext.Manifest, StatusReportSeverity.Info, false, 0, 0, 0, statusText, statusDetail);
                    statusReport(StatusReportContext.None, StatusReportSeverity.Info, true, 1, 1, GeneralChecks.Count(), statusText, statusDetail);
                    Console.WriteLine(statusText);
                }
            }

            var generalCheckResults = new List<IQualificationResult>();
            foreach (var check in GeneralChecks)
            {
                if (qualifyWorker.CancellationPending)
                {
                    e.Cancel = true;
                    break;
                }
                statusReport(StatusReportContext.None, StatusReportSeverity.Info, false, 0, 1, 0, statusText, statusDetail);
                var result = check.Qualify(statusReport, qualifyWorker, e);
                generalCheckResults.Add(result);
                overallStatus = overallStatus.Combine(result.Status);
            }

            foreach (var check in GeneralChecks)
            {
                if (check is RegistryCheck)
                {
                    regChecksFound = true;
                    break;
                }
            }

            var featureResults = new List<QualifiedFeatureResult>();
            foreach (var feature in Features)
            {
                feature.ProductCode = MsiProductCode;
                var result = feature.Qualify(statusReport, qualifyWorker, e);
                featureResults.Add(result);
                overallStatus = overallStatus.Combine(result.Status);
            }

            string installType = InstallTypeLookup.GetValue();

            string refPlusVersion = "B.XX.XX.XXX";

            /***use registry open which will translate 32 bit to 64 bit locations if needed***/
            var baseRegKey = Utility.Open64Or32bitRegistryKey(Registry.LocalMachine.ToString() + @"\SOFTWARE\Agilent Technologies\IQTool\");

            if (baseRegKey != null)
            {
                object mergeVersion = baseRegKey.GetValue("Version");
                object mergeBuild = baseRegKey.GetValue("Build");

                if (mergeVersion != null && mergeBuild != null)
                {
                    refPlusVersion = mergeVersion.ToString() + "." + mergeBuild.ToString();
                }
                baseRegKey.Close();
            }


            var qualificationResult = new QualificationResult(overallStatus,
                ProductNameLookup.GetValue(), VersionLookup.GetValue(), installType, 
                System.Environment.UserName, System.Environment.MachineName, RefFileName, BaseProductFolder, refPlusVersion, comChecksFound, regChecksFound);

            /***if qualifying cancelled, return fairly empty results***/
            if (qualifyWorker.CancellationPending)
            {
                e.Cancel = true;
                qualificationResult.Status = QualificationStatus.Aborted;
                return qualificationResult;
            }

            foreach (var result in fileDestinationResults) qualificationResult.Destinations.Add(result);
            foreach (RegistryCheckResult result in generalCheckResults) qualificationResult.GeneralChecks.Add(result);
            foreach (var result in featureResults) qualificationResult.Features.Add(result);

            foreach (var patch in Patches)
            {
                var patchResult = new QualifiedPatchResult();
                patchResult.PatchId = patch.PatchId;
                patchResult.Name = patch.Name;
                qualificationResult.Patches.Add(patchResult);
            }

            if (qualifyWorker.CancellationPending)
            {
                e.Cancel = true;
                qualificationResult.Destinations = null;
                qualificationResult.GeneralChecks = null;
                qualificationResult.Patches = null;
                return qualificationResult;
            } 
            else return qualificationResult;
        }

        IQualificationResult IQualifiable.Qualify(LogStatusReport statusReport, BackgroundWorker qualifyWorker, DoWorkEventArgs e)
        {
            return Qualify(statusReport, qualifyWorker, e);
        }

        #endregion Qualify

        #region Merge Patches

        /// <summary>
        /// Updates all features and destinations with new checks from the specified manifest.
        /// </summary>
        public void Update(QualificationManifest patch)
        {
            if (patch == null) throw new ArgumentNullException("patch");

            foreach (var patchFeature in patch.Features)
            {
                bool found = false;
                foreach (var feature in Features)
                {
                    if (feature.Matches(patchFeature))
                    {
                        found = true;
                        feature.Update(patchFeature);
                        break;
                    }
                }
                if (!found) 
                {
                    AddFeature(patchFeature);
                }
            }

            foreach (var patchDest in patch.FileDestinations)
            {
                bool found = false;
                foreach (var dest in FileDestinations)
                {
                    if (dest.Matches(patchDest))
                    {
                        found = true;
                        dest.Update(patchDest);
                    }

                }
                if (!found) AddDestination(patchDest);
            }

            foreach (var check in patch.GeneralChecks)
            {
                AddGeneralCheck(check);
            }

        }
        #endregion Merge Patches

        #region Add-methods

        /// <summary>
        /// Adds a <see cref="QualifiedDestination"/> to this manifest.
        /// </summary>
        public void AddDestination(QualifiedDestination destination)
        {
            if (destination == null) throw new ArgumentNullException("destination");
            _destinations.Add(destination);
        }

        /// <summary>
        /// Adds a <see cref="QualifiedFeature"/> to this manifest.
        /// </summary>
        public void AddFeature(QualifiedFeature feature)
        {
            if (feature == null) throw new ArgumentNullException("feature");
            _features.Add(feature.FeatureId, feature);
        }

        /// <summary>
        /// Adds a <see cref="Check"/> that will be processed as part of this manifest.
        /// </summary>
        public void AddGeneralCheck(IQualifiable generalCheck)
        {
            if (generalCheck == null) throw new ArgumentNullException("generalCheck");

            if (generalCheck is RegistryCheck) // things can only change if it's a registry check, until they update... things can change.
            {
                var rCheck = (RegistryCheck)generalCheck;
                foreach (RegistryCheck r in _generalChecks)
                {
                    if (rCheck.KeyName.Equals(r.KeyName) && rCheck.ValueName.Equals(r.ValueName))
                    {
                        if (r.ExpectedValue == null && rCheck.ExpectedValue == null)
                            return;
                        else if (r.ExpectedValue != null && r.ExpectedValue.Equals(rCheck.ExpectedValue))
                            return;
                        else r.ExpectedValue = rCheck.ExpectedValue;
                        return;
                    }
                }
            }
            _generalChecks.Add(generalCheck);
        }

        /// <summary>
        /// Adds a <see cref="GacFileCheck"/> that will be processed as part of this manifest.
        /// </summary>
        public void AddGacFileCheck(GacFileCheck gacFile)
        {
            if (gacFile == null) throw new ArgumentNullException("gacFile");
            _gacFiles.Add(gacFile);
        }

        /// <summary>
        /// Adds a <see cref="ManifestPatchInfo"/> record to this manifest.
        /// </summary>
        public void AddPatches(ManifestPatchInfo patch)
        {
            if (patch == null) throw new ArgumentNullException("patch");
            _patches.Add(patch);
        }
        #endregion Add-methods
    }
}

/*
 * Checks that a Windows Installer product is present, either by one product code or by any
 * installed product under an upgrade code. The constructor used decides the mode: only the
 * two-string constructor sets ProductCode, and Qualify routes on whether it is non-null. Both
 * paths ask MsiMethods for the install state, and only MsiInstallState.Default counts as
 * installed. The upgrade-code path also reads each product's ProductVersion and compares its first
 * three numeric parts with the configured version, either exactly or as a minimum.
 */
using System;
using System.Linq;
using Agilent.IQ.QualificationLogic.Results;
using System.ComponentModel;
using Agilent.IQ.Common;
using System.Diagnostics;

namespace Agilent.IQ.QualificationLogic
{
    /// <summary>
    /// Represents a check that can be performed on an install of a Windows Installer product - either a check
    /// that the product is installed (with a certain product code) or is installed (possibly with a minumum version) as an upgrade to the specified upgrade code.
    /// </summary>
    public class UpgradeCodeCheck : IQualifiable
    {
        /// <summary>
        /// Shared by all instances and written only through TraceWarning and TraceVerbose.
        /// </summary>
        private static readonly TraceSource TRACE = new TraceSource("UpgradeCodeCheck");

        #region Constructors

        /// <summary>
        /// Product-code mode: ProductCode becomes non-null, so Qualify takes CheckByProductCode,
        /// while UpgradeCode stays null and the version properties stay 0.
        /// </summary>
        public UpgradeCodeCheck(string productName, string productCode)
        {
            Common.Validate.IsNotNullOrEmpty(productName, "productName");
            Common.Validate.IsNotNullOrEmpty(productCode, "productCode");
            ProductName = productName;
            ProductCode = productCode;
        }

        /// <summary>
        /// Upgrade-code mode: ProductCode stays null, which routes Qualify to CheckByUpgradeCode;
        /// major, minor and build are an exact target when exactVersion is true, otherwise a
        /// minimum.
        /// </summary>
        public UpgradeCodeCheck(string productName, string upgradeCode, int major, int minor, int build, bool exactVersion)
        {
            Common.Validate.IsNotNullOrEmpty(productName, "productName");
            Common.Validate.IsNotNullOrEmpty(upgradeCode, "upgradeCode");
            
            ProductName = productName;
            UpgradeCode = upgradeCode;
            MajorVersion = major;
            MinorVersion = minor;
            BuildNumber = build;
            ExactVersion = exactVersion;
        }
        #endregion Constructors

        #region Public properties

        public string ProductName { get; private set; }
        public string UpgradeCode { get; private set; }
        public string ProductCode { get; private set; }

        public int MajorVersion { get; private set; }
        public int MinorVersion { get; private set; }
        public int BuildNumber { get; private set; }
        public bool ExactVersion { get; private set; }
        
        #endregion Public properties

        #region Public methods

        /// <summary>
        /// Routing depends only on ProductCode, and statusReport plays no part in the result.
        /// </summary>
        public UpgradeCodeCheckResult Qualify(LogStatusReport statusReport)
        {
            if (ProductCode != null)
                return CheckByProductCode();
            else
                return CheckByUpgradeCode();
        }
        #endregion Public methods

        /// <summary>
        /// Returns Pass at the first installed product whose version satisfies the rule, so later
        /// product codes are not examined. Products not in the Default state, or whose version has
        /// fewer than three dot parts or a non-integer part, are skipped with a trace.
        /// </summary>
        private UpgradeCodeCheckResult CheckByUpgradeCode()
        {
            TraceVerbose("Finding installed products for upgrade code {0}", UpgradeCode);
            var productCodes = MsiMethods.GetInstalledVersions(UpgradeCode);

            if (productCodes.Length == 0)
                TraceVerbose("No products found for upgrade code {0}", UpgradeCode);
            else
                TraceVerbose("Found {0} product codes ({1})", productCodes.Length, string.Join(",", productCodes));

            foreach (var productCode in productCodes)
            {
                TraceVerbose("Checking product {0}", productCode);

                // Only Default counts as installed, matching CheckByProductCode; any other state
                // skips this product.
                var state = MsiMethods.QueryProductState(productCode);
                if (state != MsiInstallState.Default)
                {
                    TraceVerbose("Product was known but not installed (ProductState = {0}), ignoring", state);
                    continue;
                }

                TraceVerbose("Checking the version for product code {0}.", productCode);
                var versionString = MsiMethods.GetProductProperty(productCode, "ProductVersion");

                TraceVerbose("Got version \"{0}\"", versionString);

                var versionComponents = versionString.Split('.');
                if (versionComponents.Length < 3)
                {
                    // If the version wasn't in the format x.x.x then log a warning and continue with the next product for this upgrade code
                    TraceWarning("Version for upgrade code {0} was not in the expected format (Version: {1})", UpgradeCode, versionString);
                    continue;
                }
                int major, minor, build;
                // A part such as "1a" makes the product be skipped; short-circuiting leaves later
                // outputs unassigned, which does not matter because the loop continues.
                if (!int.TryParse(versionComponents[0], out major) || !int.TryParse(versionComponents[1], out minor) || !int.TryParse(versionComponents[2], out build))
                {
                    // If the version wasn't in the format x.x.x then log a warning and continue with the next product for this upgrade code
                    TraceWarning("Version for upgrade code {0} could not be parsed (Version: {1})", UpgradeCode, versionString);
                    continue;
                }

                // A mismatch does not fail the check; the loop moves on, and if no product matches
                // exactly, the result after the loop is the version-too-low failure.
                if (ExactVersion)
                {
                    // If we are looking for an exact version match, and we found it, we can return pass straight away.
                    if (MajorVersion == major && MinorVersion == minor && BuildNumber == build)
                    {
                        TraceVerbose("Found an exact match for the expected version, upgrade code check passes");
                        return new UpgradeCodeCheckResult { Status = QualificationStatus.Pass };
                    }
                    // Otherwise we'll keep checking all the product codes the upgrade code references.
                }
                else
                {
                    // Check the version of the installed item against the minimum version in the manifest
                    bool versionTooLow;
                    // Lexicographic compare of (major, minor, build) against the minimum. With
                    // minimum 2.1.5: installed 2.1.4 is too low because only the build is behind;
                    // 2.2.0 and 3.0.0 pass because a higher minor or major decides before build is
                    // looked at; 1.9.9 is too low on major.
                    if (MajorVersion > major)
                    {
                        versionTooLow = true;
                    }
                    else if (MajorVersion == major && MinorVersion > minor)
                    {
                        versionTooLow = true;
                    }
                    else
                    {
                        versionTooLow = (MajorVersion == major && MinorVersion == minor && BuildNumber > build);
                    }
                    if (versionTooLow)
                    {
                        TraceVerbose("Product was installed but the version was too low (found {0}, expected {1})", versionString, MajorVersion + "." + MinorVersion + "." + BuildNumber);
                    }
                    else
                    {
                        // If we found a product code that represents this upgrade code at a sufficient level, then this check has passed.
                        TraceVerbose("Product code {0} had a high enough version (found {1}, minimum version {2})", productCode, versionString, MajorVersion + "." + MinorVersion + "." + BuildNumber);
                        return new UpgradeCodeCheckResult { Status = QualificationStatus.Pass };
                    }
                }
            }

            // Reached only without a pass. A non-empty list reports UpgradeCodeVersionTooLow even
            // when every product was skipped for its state or version format; only an empty list
            // reports ProductCodeNotInstalled.
            if (productCodes.Length != 0)
            {
                TraceWarning("None of the products for upgrade code {0} had a high enough version", UpgradeCode);
                return new UpgradeCodeCheckResult { Status = QualificationStatus.Fail, Explanation = Strings.UpgradeCodeVersionTooLow };
            }
            else
            {
                TraceWarning("No products found for upgrade code {0}, upgrade code check failed", UpgradeCode);
                return new UpgradeCodeCheckResult { Status = QualificationStatus.Fail, Explanation = Strings.ProductCodeNotInstalled };
            }
        }


        /// <summary>
        /// Passes only when the product code's state is Default; any other state fails with
        /// ProductCodeNotInstalled, and the state is traced.
        /// </summary>
        private UpgradeCodeCheckResult CheckByProductCode()
        {
            TraceVerbose("Running check for product code {0}", ProductCode);
            var state = MsiMethods.QueryProductState(ProductCode);

            if (state == MsiInstallState.Default)
            {
                TraceVerbose("Product code {0} was installed, product code check passes", ProductCode);
                return new UpgradeCodeCheckResult { Status = QualificationStatus.Pass };
            }

            TraceVerbose("Product code {0} was not installed (ProductState = {1})", ProductCode, state);
            return new UpgradeCodeCheckResult { Status = QualificationStatus.Fail, Explanation = Strings.ProductCodeNotInstalled };
        }

        /// <summary>
        /// Both helpers use event id 0 and hand format and args to TraceEvent, which substitutes
        /// them string.Format-style.
        /// </summary>
        private static void TraceWarning(string format, params object[] args)
        {
#pragma warning disable 612,618
            TRACE.TraceEvent(TraceEventType.Warning, 0, format, args);
#pragma warning restore 612,618
        }
        
        private static void TraceVerbose(string format, params object[] args)
        {
#pragma warning disable 612,618
            TRACE.TraceEvent(TraceEventType.Verbose, 0, format, args);
#pragma warning restore 612,618
        }

        #region IQualifiable Members

        /// <summary>
        /// Forwards only statusReport, so the worker's cancellation flag and the event args are not
        /// consulted during this check.
        /// </summary>
        IQualificationResult IQualifiable.Qualify(LogStatusReport statusReport, BackgroundWorker qualifyWorker, DoWorkEventArgs e)
        {
            return Qualify(statusReport);
        }

        #endregion
    }
}

using System;
using System.IO;
using System.Collections.ObjectModel;
using Agilent.IQ.Common;
using Agilent.IQ.QualificationLogic;
using System.Diagnostics.CodeAnalysis;

namespace Agilent.IQ.ReferenceFileLoader
{
	/// <summary>
	/// Responsible for loading suite and manifest information from reference files
	/// </summary>
	public static class ProductLoader
	{
		#region Constants
		private const string IQCONFIG_FILES_FOLDER	= @"..\IQConfigFiles";   
		private const string IQPRODUCTS_FILES_FOLDER = @"..\IQProducts";
		private const string COMMON_FILES_SUBDIR		= @"Agilent Technologies\IQProducts\";
		
		/// <summary>
		/// The upgrade code associated with versions of SFV 3.x and above.  Used to determine
		/// if SFV is the environment we're qualifying and whether or not to look for the legacy folder
		/// </summary>
		private const string IQT_UPGRADE_CODE	= "{6DAFE8FB-0FD2-4BC8-914F-6DB9F9CE40DF}";
		#endregion
		#region Public API
		/// <summary>
		/// Finds all installed qualifiable products and returns a list of suites describing 
		/// the qualifiable products found
		/// </summary>
		/// <returns></returns>
		/// <remarks>This will not always find all installed components because it uses reference
		/// files to search for them.  The product must be qualifiable and must have an associated
		/// reference file.</remarks>
		[SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate", Justification = "Method is non-trivial")]
		public static Collection<QualifiedSuite> GetInstalledSuites(string sfvInstallFolder)
		{
            // Three sources are scanned in order: legacy .ini configs, the SFV products folder,
            // then the Common Files product tree.
            var suites = new Collection<QualifiedSuite>();
			
			
			// Relative defaults resolve against the current working directory when no installation
			// overrides them.
			string sfv3ProductsFolder				= IQPRODUCTS_FILES_FOLDER;
			string productConfigFolder				= IQCONFIG_FILES_FOLDER;
			string installFolder					= null;

            if (IsIqtOrSfvInstalled(out installFolder))
            {
                // When installed, products are looked for under the install location's IQProducts
                // folder.
                if (installFolder != null)
                {
                    // must be running through SFV, find older qualifiable products under install folder
                    sfv3ProductsFolder = Path.Combine(installFolder, @"IQProducts");
                }
            }
			
			//To support SVT GUI Application changes for legacy products support to be installed in \Agilent Technologies\IQConfigFiles 
			if (!string.IsNullOrEmpty(sfvInstallFolder))
				{
					productConfigFolder = Path.Combine(sfvInstallFolder, @"IQConfigFiles");
				}
			
			if (Directory.Exists(productConfigFolder))
			{
				foreach (string filePath in Directory.GetFiles(productConfigFolder, "*.ini"))
				{

					// Configs with no ProductPath are skipped rather than reported.
					LegacyProductConfiguration config = new LegacyProductConfiguration(filePath);
					if (config.ProductPath != null)
					{
						QualificationManifest manifest = config.GetManifest(sfvInstallFolder);
						if (manifest != null)
							suites.Add(new QualifiedSuite(manifest));
					}


				}

			}
			
			//try new folder layout for SVT 3.x 
			if (Directory.Exists(sfv3ProductsFolder))
			{
				foreach (string dir in Directory.GetDirectories(sfv3ProductsFolder))
				{
					// One file destination with an empty resolved path drops the whole product
					// from the results.
					bool allDestinationsFound = true;
					LooseRefFileLoader loader = new LooseRefFileLoader(dir);
					var manifest = loader.GetManifest();
					if(manifest != null)
					{
						foreach (QualifiedDestination qualifiedDest in manifest.FileDestinations)
						{
							if (qualifiedDest.DestinationType == QualifiedDestinationType.PRODUCT)
							{
								if (string.IsNullOrEmpty(qualifiedDest.Lookup.GetValue()))
								{
									allDestinationsFound = false;
								}
							}
						}
						if(allDestinationsFound)
							suites.Add(new QualifiedSuite(manifest));
					}
				}
            }
			//Start adding changes to accommodate vendor SA
			//Get Common Program Files folder path on this PC
			string commonProgramFilesFolderPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonProgramFiles);
			//The product folders are installed at COMMON_FILES_SUBDIR folder under the Common Files folder. Append the path to vendor SA folders
			commonProgramFilesFolderPath = Path.Combine(commonProgramFilesFolderPath,COMMON_FILES_SUBDIR);
			if (Directory.Exists(commonProgramFilesFolderPath))
			{
				foreach (string dir in Directory.GetDirectories(commonProgramFilesFolderPath))
				{
					
					bool allDestinationsFound = true;
					string suiteInfoPath = Path.Combine(dir, "suite.xml");
					// A suite.xml marks the folder as a suite whose subfolders are each one
					// product; without it the folder itself is one product.
					if (File.Exists(suiteInfoPath))
					{
						// Find matching subdirectories for this suite and add their (valid) products in one version bucket
						QualifiedSuite suite = new QualifiedSuite(Path.GetFileName(dir));
						foreach (string productFolder in Directory.GetDirectories(dir))
						{
							LooseRefFileLoader loader = new LooseRefFileLoader(productFolder);
							var manifest = loader.GetManifest();
							if(manifest != null)
								suite.AddManifest(manifest);
						}

						// The suite is added even when none of its products yielded a
						// manifest, and those products skip the empty-destination check.
						suites.Add(suite);
					}
					else
					{
						
						LooseRefFileLoader loader = new LooseRefFileLoader(dir);
						var manifest = loader.GetManifest();
						if(manifest != null)
						{
							 foreach (QualifiedDestination qualifiedDest in manifest.FileDestinations)
								{
									if (qualifiedDest.DestinationType == QualifiedDestinationType.PRODUCT)
									{
										if (string.IsNullOrEmpty(qualifiedDest.Lookup.GetValue()))
										{
											allDestinationsFound = false;
											TraceError("Destination details {0} for {1} product are not present! SVT cannot qualify this product!", qualifiedDest.Lookup.ToString(), manifest.BaseProductFolder);
										}
									}
								}
							if(allDestinationsFound)
							{
								QualifiedSuite suite = new QualifiedSuite(manifest);
								suite.Name=Path.GetFileName(dir);
								suites.Add(suite);
							}
						}
					}
                }
            }
			//End adding changes to accommodate vendor SA
            return suites;
        }

        /// <summary>
        /// Check if IQT or SFV is installed 
        /// </summary>
        /// <returns></returns>
        public static bool IsIqtOrSfvInstalled(out string installFolder)
        {
            installFolder = null;
            byte major = 0;
            byte minor = 0;
            byte latestMajor = 0;
            byte latestMinor = 0;
            string latestProductCode = null;

            // No versions registered for the upgrade code means neither product is installed.
            string[] versions = MsiMethods.GetInstalledVersions(IQT_UPGRADE_CODE);
            if (versions.Length == 0)
            {
                return false;
            }

            foreach (string productCode in versions)
            {
                // see if it's installed, otherwise keep looking
                if (MsiMethods.QueryProductState(productCode) == MsiInstallState.Default)
                {
                    major = Convert.ToByte(MsiMethods.GetProductProperty(productCode, "VersionMajor"));
                    minor = Convert.ToByte(MsiMethods.GetProductProperty(productCode, "VersionMinor"));

                    // we should be okay with all the comparisons
                    if (major > latestMajor || (major == latestMajor && minor > latestMinor))
                    {
                        latestMajor = major;
                        latestMinor = minor;
                        latestProductCode = productCode;
                    }
                }
            }

            if (latestProductCode != null)
            {
                // installFolder may still come back null if the property is absent, which
                // callers treat as installed but without a folder.
                installFolder = MsiMethods.GetProductProperty(latestProductCode, "InstallLocation");
                return true;
            }
            // return false is safe what so comes in between
            return false;
        }

            /// <summary>
            /// Tidies all of the information found when searching for tested products
            /// into a structure that can be easily output as an XML file for diagnostic
            /// purposes.
            /// </summary>
            /// <returns>a SfvDetectedSoftwareInfo structure</returns>
            public static SfvDetectedSoftwareInfo GetSfvDetecedSoftwares(string sfvInstallFolder)
        {
            Collection<QualifiedSuite> suites = GetInstalledSuites(sfvInstallFolder);

            if (suites == null) return null;
            SfvDetectedSoftwareInfo detected = new SfvDetectedSoftwareInfo();
			
            foreach (QualifiedSuite suite in suites)
            {

                if (suite.Manifests.Count > 0)
                {
                    foreach (QualificationManifest manifest in suite.Manifests)
                    {
                        // create the structure for the product
                        Product product = new Product();
                        product.Identifier = manifest.ProductNameLookup.GetValue() + " " + manifest.VersionLookup.GetValue();
                        product.Name = manifest.ProductNameLookup.GetValue();
                        product.Version = manifest.VersionLookup.GetValue();

                        foreach (ManifestPatchInfo value in manifest.Patches)
                        {
                            // These ranges must match the add-on ranges used when merging in
                            // LooseRefFileLoader; everything else is reported as a patch.
                            if ((value.PatchId >= 41 && value.PatchId <= 100) ||
                                (value.PatchId >= 10001 && value.PatchId <= 100000))
                            {
                                product.AddAddOn(value);
                            }
                            else
                            {
                                product.AddPatch(value);
                            }
                        }
                        // add product to list.
                        detected.AddProduct(product);
                    }
                }
            }
			
            return detected;
        }
		#endregion 
        #region Debug Functions
        static readonly System.Diagnostics.TraceSource TRACE = new System.Diagnostics.TraceSource("ProductLoader");

        private static void TraceWarning(string format, params object[] items)
        {
            TRACE.TraceEvent(System.Diagnostics.TraceEventType.Warning, 1000, format, items);
        }
        private static void TraceError(string format, params object[] items)
        {
            TRACE.TraceEvent(System.Diagnostics.TraceEventType.Error, 1000, format, items);
        }
        private static void TraceVerbose(string format, params object[] items)
        {
            TRACE.TraceEvent(System.Diagnostics.TraceEventType.Verbose, 1000, format, items);
        }
        #endregion
    }
}

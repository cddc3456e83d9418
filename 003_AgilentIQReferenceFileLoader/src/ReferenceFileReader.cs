/*
 * Builds a QualificationManifest from a parsed reference file. Product-level lookups for name,
 * version, install directory and install type are chosen by the product info's source. Each
 * VERIFYINFO section becomes a QualifiedDestination whose files carry version, checksum and
 * registration checks, and registry entries become general checks. A patch takes its product
 * lookups and target-directory names from its base file. The caller-supplied dictionary, keyed by
 * upper-cased full file path, is where a file is matched against files already recorded in this
 * call or an earlier one. Install-directory lookups are read again while the manifest is built,
 * and an empty directory makes the whole result null.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using Agilent.IQ.Common;
using Agilent.IQ.Common.Lookups;
using Agilent.IQ.DataTypes;
using Agilent.IQ.QualificationLogic;
using Agilent.IQ.QualificationLogic.Checks;
using Microsoft.Win32;

namespace Agilent.IQ.ReferenceFileLoader {

    /// <summary>
    /// Provides a mechanism for taking a reference file and converting it into a QualificationManifest object
    /// </summary>
    static class ReferenceFileReader {

        /// <summary>
        /// Single-file entry point. For a non-patch file the product lookups and product code come
        /// from its own product info. For a patch file all four lookups and the product code stay
        /// null, so the manifest is built without product information.
        /// </summary>
        public static QualificationManifest FromReferenceFile(ReferenceFileContents contents, Dictionary<String, QualifiedDestination> fileDestinationDictionary) {
            if (null == contents) { throw new ArgumentNullException("contents"); }
            IValueLookup<string> productNameLookup = null;
            IValueLookup<string> versionLookup = null;
            IValueLookup<string> installDirLookup = null;
            IValueLookup<string> installTypeLookup = null;
            string productGuid = null;
            var patchFile = contents.Item as PatchReferenceFile;
            if (patchFile == null) {
                ExtractProductInfo(contents.ProductInfo, out productNameLookup, out versionLookup, out installDirLookup, out installTypeLookup, out productGuid);
            }
            return FromReferenceFile(productNameLookup, versionLookup, installDirLookup, installTypeLookup, productGuid, contents, fileDestinationDictionary);
        }


        /// <summary>
        /// Patch entry point. The product lookups come from the base file's product info, but only
        /// when the first argument really holds a PatchReferenceFile; otherwise they all stay null.
        /// </summary>
        public static QualificationManifest FromReferenceFile(ReferenceFileContents patchContents,ReferenceFileContents baseContents, Dictionary<String, QualifiedDestination> fileDestinationDictionary) {
            if (null == patchContents) { throw new ArgumentNullException("patchContents"); }
            IValueLookup<string> productNameLookup = null;
            IValueLookup<string> versionLookup = null;
            IValueLookup<string> installDirLookup = null;
            IValueLookup<string> installTypeLookup = null;
            string productGuid = null;
            var patchFile = patchContents.Item as PatchReferenceFile;
            if (patchFile != null) {
                ExtractProductInfo(baseContents.ProductInfo, out productNameLookup, out versionLookup, out installDirLookup, out installTypeLookup, out productGuid);          
            } 
           
            // The patch's target-directory section and value names are overwritten with the base
            // file's because ExtractQualifiedDestinations resolves <TARGETDIR> install folders
            // from contents.ProductInfo. This changes the caller's patchContents object.
            patchContents.ProductInfo.TargetDirSectionName = baseContents.ProductInfo.TargetDirSectionName;
            patchContents.ProductInfo.TargetDirValueName = baseContents.ProductInfo.TargetDirValueName;
            return FromReferenceFile(productNameLookup, versionLookup, installDirLookup, installTypeLookup, productGuid, patchContents, fileDestinationDictionary);
        }


        public static QualificationManifest FromReferenceFile(IValueLookup<string> productNameLookup, IValueLookup<string> versionLookup, IValueLookup<string> installDirLookup, IValueLookup<string> installTypeLookup, string productCode, ReferenceFileContents contents, Dictionary<string, QualifiedDestination> fileDestinationDictionary) {
            if (null == contents) { throw new ArgumentNullException("contents"); }

            // The lookups may be null here, as in the patch cases above. The product code is
            // stored on the manifest as given.
            QualificationManifest manifest = new QualificationManifest(productNameLookup, versionLookup, installDirLookup, installTypeLookup);
            manifest.MsiProductCode = productCode;

            // Get the files and the file checksums and add them to the qualification manifest
            // Use full path name to key dictionary
            IEnumerable<QualifiedDestination> destinations;
            IEnumerable<RegistryCheck> regChecks;

            // A null featureId leaves destinations unfiltered and keeps only registry entries that
            // list no features (see IncludeForFeature).
            ExtractItemsForFeature(null, contents, out destinations, out regChecks);
            foreach (var destination in destinations) {
                // A destination whose install directory resolves to null or empty aborts the whole
                // build and returns null. Dictionary keys added for earlier destinations in this
                // loop remain in the caller's dictionary.
                if (string.IsNullOrEmpty(destination.Lookup.GetValue())) return null;
                // Only PRODUCT destinations take part in duplicate-path matching; GAC and SYS
                // destinations go straight to the manifest.
                if (destination.DestinationType == QualifiedDestinationType.PRODUCT) {
                    foreach (QualifiedFile file in destination.Files) {
                        // Example: a directory of "C:\App" and relative path "bin\x.dll" give the
                        // key "C:\APP\BIN\X.DLL", so paths that differ only in case collide.
                        string key = Path.Combine(destination.Lookup.GetValue(), file.RelativePath).ToUpperInvariant();
                        // The first destination to reach a path owns the key. The caller owns the
                        // dictionary and it only grows here, so across calls (such as a base file
                        // and then its patch) later files are matched against earlier ones.
                        if (!fileDestinationDictionary.ContainsKey(key)) {
                            fileDestinationDictionary.Add(key, destination);
                        } else { // if the dictionary contains the key update the fileentry if we need to
                            QualifiedDestination destinationCheck = fileDestinationDictionary[key];
                            if (destinationCheck != null) {
                                // When the same full path is reached through a different lookup,
                                // the earlier destination's matching file is passed the new file
                                // through Update, and the new file's own checks are removed. When
                                // the lookups are equal, nothing is merged.
                                if (!destinationCheck.Lookup.Equals(destination.Lookup)) { // higher priority destination
                                    foreach (QualifiedFile fileCheck in destinationCheck.Files) {
                                        // The earlier entry is the one whose full path is the key.
                                        if (Path.Combine(destinationCheck.Lookup.GetValue(), fileCheck.RelativePath).ToUpperInvariant() == key) {
                                            fileCheck.Update(file);
                                            file.RemoveFileChecks();
                                            break;
                                        }
                                    }
                                }
                            } 
                        }
                    }
                }
                // Each destination that passes the empty-directory test is added, including one
                // whose files were merged into an earlier entry; those files stay in it with their
                // checks removed.
                manifest.AddDestination(destination);
            }

            // Registry checks are added after all destinations, in the order ExtractRegistryChecks
            // produced them.
            foreach (var regCheck in regChecks) {
                manifest.AddGeneralCheck(regCheck);
            }

            return manifest;
        }

        /// <summary>
        /// Only the ini, reg and installer sources are handled; any other value throws
        /// ArgumentException.
        /// </summary>
        private static void ExtractProductInfo(ProductInfo productInfo, out IValueLookup<string> productNameLookup, out IValueLookup<string> versionLookup,
                                               out IValueLookup<string> installDirLookup, out IValueLookup<string> installTypeLookup, out string productGuid) {
            // Each branch assigns all five out values. The three sources differ in the lookup type
            // they build and in whether a fixed install type or a lookup wins.
            switch (productInfo.Source) {                
                case ProductInfo.ProductInfoSource.ini:
                    ExtractIniProductInfo(productInfo, out productNameLookup, out versionLookup, out installDirLookup, out installTypeLookup, out productGuid);
                    break;
                case ProductInfo.ProductInfoSource.reg:
                    ExtractRegistryProductInfo(productInfo, out productNameLookup, out versionLookup, out installDirLookup, out installTypeLookup, out productGuid);
                    break;
                case ProductInfo.ProductInfoSource.installer:
                    ExtractInstallerProductInfo(productInfo, out productNameLookup, out versionLookup, out installDirLookup, out installTypeLookup, out productGuid);
                    break;
                default:
                    throw new ArgumentException("productInfo.Source was an unexpected value");                    
            }
        }

        /// <summary>
        /// For product name and version, a fixed value in the reference file wins. Otherwise the
        /// value is read through MsiLookup by product GUID and value name.
        /// </summary>
        private static void ExtractInstallerProductInfo(ProductInfo productInfo, out IValueLookup<string> productNameLookup, out IValueLookup<string> versionLookup,
                                              out IValueLookup<string> installDirLookup, out IValueLookup<string> installTypeLookup, out string productGuid) {
            if (string.IsNullOrEmpty(productInfo.ProductName)) {
                productNameLookup = new MsiLookup(productInfo.ProductGuid, productInfo.ProductNameValueName);
            } else {
                productNameLookup = new FixedValue<string>(productInfo.ProductName);
            }

            if (string.IsNullOrEmpty(productInfo.Version)) {
                versionLookup = new MsiLookup(productInfo.ProductGuid, productInfo.VersionValueName);
            } else {
                versionLookup = new FixedValue<string>(productInfo.Version);
            }

            installDirLookup = null;
            // TargetDirSectionName is only tested for presence; the MSI lookup itself uses the
            // GUID and TargetDirValueName. If either name is missing, installDirLookup stays null.
            if (!string.IsNullOrEmpty(productInfo.TargetDirSectionName) && !string.IsNullOrEmpty(productInfo.TargetDirValueName)) {
                installDirLookup = new MsiLookup(productInfo.ProductGuid, productInfo.TargetDirValueName);
            }

            if (installDirLookup != null) installDirLookup.GetValue();

            // In this branch a non-empty InstallTypeValueName takes precedence over a fixed
            // InstallType, unlike the registry and ini branches. Otherwise FixedValue wraps
            // InstallType, which may itself be null or empty.
            if (!string.IsNullOrEmpty(productInfo.InstallTypeValueName)) {
                installTypeLookup = new MsiLookup(productInfo.ProductGuid, productInfo.InstallTypeValueName);
            } else {
                installTypeLookup = new FixedValue<string>(productInfo.InstallType);
            }
            productGuid = productInfo.ProductGuid;
        }

        /// <summary>
        /// A fixed product name or version wins. Otherwise a RegistryLookup is built from the
        /// matching section name and value name.
        /// </summary>
        private static void ExtractRegistryProductInfo(ProductInfo productInfo, out IValueLookup<string> productNameLookup, out IValueLookup<string> versionLookup, 
                                                       out IValueLookup<string> installDirLookup, out IValueLookup<string> installTypeLookup, out string productGuid) {            
            if (string.IsNullOrEmpty(productInfo.ProductName)) {
                productNameLookup = new RegistryLookup(productInfo.ProductNameSectionName, productInfo.ProductNameValueName);
            } else {
                productNameLookup = new FixedValue<string>(productInfo.ProductName);
            }

            if (string.IsNullOrEmpty(productInfo.Version)) {
                versionLookup = new RegistryLookup(productInfo.VersionSectionName, productInfo.VersionValueName);
            } else {
                versionLookup = new FixedValue<string>(productInfo.Version);
            }

            // The install directory is always a RegistryLookup, even with empty section or value
            // names, so this branch never leaves it null.
            installDirLookup = new RegistryLookup(productInfo.TargetDirSectionName, productInfo.TargetDirValueName);

            // A lookup is used only when no fixed install type is given and both its section and
            // value names are present. Otherwise FixedValue wraps InstallType, possibly null.
            if (string.IsNullOrEmpty(productInfo.InstallType) && !string.IsNullOrEmpty(productInfo.InstallTypeSectionName) && !string.IsNullOrEmpty(productInfo.InstallTypeValueName)) {
                installTypeLookup = new RegistryLookup(productInfo.InstallTypeSectionName, productInfo.InstallTypeValueName);
            } else {
                installTypeLookup = new FixedValue<string>(productInfo.InstallType);
            }
            productGuid = productInfo.ProductGuid;
        }

        /// <summary>
        /// Every lookup built here reads the same ini file, ConfigSourcePath expanded by
        /// Utility.ExpandPath, with its own section and value name per field. Precedence follows
        /// the registry branch.
        /// </summary>
        private static void ExtractIniProductInfo(ProductInfo productInfo, out IValueLookup<string> productNameLookup, out IValueLookup<string> versionLookup, 
                                                  out IValueLookup<string> installDirLookup, out IValueLookup<string> installTypeLookup, out string productGuid) {            
            if (string.IsNullOrEmpty(productInfo.ProductName)) {
                productNameLookup = new IniLookup(Utility.ExpandPath(productInfo.ConfigSourcePath), productInfo.ProductNameSectionName, productInfo.ProductNameValueName);
            } else {
                productNameLookup = new FixedValue<string>(productInfo.ProductName);
            }

            if (string.IsNullOrEmpty(productInfo.Version)) {
                versionLookup = new IniLookup(Utility.ExpandPath(productInfo.ConfigSourcePath), productInfo.VersionSectionName, productInfo.VersionValueName);
            } else {
                versionLookup = new FixedValue<string>(productInfo.Version);
            }

            // As with the registry source, the install directory is always a lookup here and never
            // null.
            installDirLookup = new IniLookup(Utility.ExpandPath(productInfo.ConfigSourcePath), productInfo.TargetDirSectionName, productInfo.TargetDirValueName);

            if (string.IsNullOrEmpty(productInfo.InstallType) && !string.IsNullOrEmpty(productInfo.InstallTypeSectionName) && !string.IsNullOrEmpty(productInfo.InstallTypeValueName)) {
                installTypeLookup = new IniLookup(Utility.ExpandPath(productInfo.ConfigSourcePath), productInfo.InstallTypeSectionName, productInfo.InstallTypeValueName);
            } else {
                installTypeLookup = new FixedValue<string>(productInfo.InstallType);
            }
            productGuid = productInfo.ProductGuid;
        }

        /// <summary>
        /// Outputs all the features for a given ReferenceFileContents
        /// </summary>
        /// <param name="contents">Container object for the reference file</param>
        /// <returns>List of features that can be obtained from the object</returns>
        private static IEnumerable<string> GetFeatures(ReferenceFileContents contents) {
            if (string.IsNullOrEmpty(contents.ProductInfo.ProductGuid)) {
                yield break;
            }

            VerifyInfo[] verifyInfos = contents.VerifyInfos ?? new VerifyInfo[0];

            foreach (VerifyInfo verifyInfo in verifyInfos) {
                FileDetails[] fileDetails = verifyInfo.Files ?? new FileDetails[0];
                foreach (FileDetails fileDetail in fileDetails) {
                    string[] features = fileDetail.Features ?? new string[0];
                    foreach (string feature in features) {
                        yield return fileDetail.FilePath + "_" + feature;
                    }
                }
            }
            SystemFolderFiles[] systemChecks = contents.SystemFiles ?? new SystemFolderFiles[0];
            foreach (SystemFolderFiles systemFile in systemChecks) {
                FileDetails[] systemFileDetails = systemFile.Files ?? new FileDetails[0];
                foreach (FileDetails fileDetail in systemFileDetails) {
                    string[] features = fileDetail.Features ?? new string[0];
                    foreach (string feature in features) {
                        yield return fileDetail.FilePath + "_" + feature;
                    }
                }
            }
            RegistryChecks[] registryChecks = contents.RegistryChecks ?? new RegistryChecks[0];
            foreach (RegistryChecks check in registryChecks) {
                RegistryKeysToQualify[] registryKeys = check.RegistryKeys ?? new RegistryKeysToQualify[0];
                foreach (RegistryKeysToQualify registryKey in registryKeys) {
                    string[] features = registryKey.FEATURES ?? new string[0];
                    foreach (string feature in features) {
                        yield return registryKey.KeyName + "//" + registryKey.Values[0].Name + "_" + feature;
                    }
                }
            }
        }

        /// <summary>
        /// Wrapper function for easier extracting of QualifiedDestinations and RegistryChecks
        /// </summary>
        /// <param name="featureId">Name of feature to extract</param>
        /// <param name="contents">Contains the reference file to extract from</param>
        /// <param name="destinations">List of Qualified destinations</param>
        /// <param name="regChecks">List of registry checks</param>
        private static void ExtractItemsForFeature(string featureId, ReferenceFileContents contents, out IEnumerable<QualifiedDestination> destinations, out IEnumerable<RegistryCheck> regChecks) {
            // Only the registry extraction filters on featureId; ExtractQualifiedDestinations
            // accepts it but does not use it.
            destinations = ExtractQualifiedDestinations(featureId, contents);
            regChecks = ExtractRegistryChecks(featureId, contents);
        }

        /// <summary>
        /// Retrieves a list of qualified destinations from the given inputs
        /// </summary>
        /// <param name="featureId">Feature identifier (not used for filtering)</param>
        /// <param name="contents">Contains the data to parse from (reference file contents)</param>
        /// <returns>A complete list of qualified destinations</returns>
        private static List<QualifiedDestination> ExtractQualifiedDestinations(string featureId, ReferenceFileContents contents) {
            // fileType is declared outside the loop, but each branch below sets it before the
            // destination is created.
            var destinations = new List<QualifiedDestination>();
            QualifiedDestinationType fileType = QualifiedDestinationType.PRODUCT;
            // A null VerifyInfos array is treated as empty, and null entries inside it are
            // skipped.
            foreach (VerifyInfo verifyInfo in contents.VerifyInfos ?? new VerifyInfo[0]) {
                
                if (verifyInfo == null) {
                    continue;
                }                            
                // Create the lookup used for finding the installation directory for these files                
                IValueLookup<string> installDirLookup = null;
                if (!verifyInfo.FixedInstallFolder) {
                    fileType = QualifiedDestinationType.PRODUCT;
                    switch (verifyInfo.ConfigSourceType) {
                        case VerifyInfo.ConfigSource.ini:
                            // The ini and registry sources give the lookup the section, the value
                            // name and its DeleteEndCharLength. Any other ConfigSourceType throws
                            // ArgumentException and stops the whole extraction.
                            installDirLookup = new IniLookup(Utility.ExpandPath(verifyInfo.ConfigSourcePath), verifyInfo.InstallDirSectionName, verifyInfo.InstallDirValueName.Value, verifyInfo.InstallDirValueName.DeleteEndCharLength);
                            break;
                        case VerifyInfo.ConfigSource.reg:
                            installDirLookup = new RegistryLookup(verifyInfo.InstallDirSectionName, verifyInfo.InstallDirValueName.Value, verifyInfo.InstallDirValueName.DeleteEndCharLength);
                            break;
                        default:
                            throw new ArgumentException("a VERIFYINFO node contained an unacceptable configsource");
                    }
                } else {
                    // "<GAC>" must be the whole name, compared ignoring case. The GAC path lookup
                    // is built from the windir environment variable.
                    if (string.Equals(verifyInfo.InstallDirName, "<GAC>", StringComparison.OrdinalIgnoreCase)) {
                        fileType = QualifiedDestinationType.GAC;
                        var windir = Environment.GetEnvironmentVariable("windir");
                        installDirLookup = Utility.GetGACPathAsLookup(windir);
                    } else if (verifyInfo.InstallDirName.Contains("<TARGETDIR>")) {
                        fileType = QualifiedDestinationType.PRODUCT;
                        // "installer" in the section name means the target directory comes from
                        // installer data for the product GUID.
                        if (string.Equals(contents.ProductInfo.TargetDirSectionName, "installer", StringComparison.OrdinalIgnoreCase)) {
                            installDirLookup = new MsiLookup(contents.ProductInfo.ProductGuid, contents.ProductInfo.TargetDirValueName);
                        } else {
                            // If the section is not "installer" and either name is empty,
                            // installDirLookup stays null.
                            if (!string.IsNullOrEmpty(contents.ProductInfo.TargetDirSectionName) && !string.IsNullOrEmpty(contents.ProductInfo.TargetDirValueName)) {
                                installDirLookup = new RegistryLookup(contents.ProductInfo.TargetDirSectionName, contents.ProductInfo.TargetDirValueName);
                            }
                        }
                        // For a value such as <TARGETDIR>\sub\bin, the text after <TARGETDIR> is
                        // appended to the resolved directory. The result is then frozen as a
                        // fixed value.
                        if (!verifyInfo.InstallDirName.EndsWith("<TARGETDIR>")) {
                            // The target directory is resolved once here. If it comes back empty,
                            // the original lookup is kept and the sub-path is not appended.
                            string targetDir = installDirLookup.GetValue();
                            if (!string.IsNullOrEmpty(targetDir)) {
                                // TrimStart strips leading backslashes because Path.Combine
                                // returns its second argument alone when that argument is rooted.
                                // For example, "<TARGETDIR>\sub" yields "sub" rather than "\sub",
                                // so the result is the target directory followed by "sub".
                                string extraPath = verifyInfo.InstallDirName.Substring(verifyInfo.InstallDirName.IndexOf("<TARGETDIR>") + "<TARGETDIR>".Length).TrimStart('\\');
                                if (!string.IsNullOrEmpty(extraPath)) {
                                    targetDir = Path.Combine(targetDir,extraPath);
                                }
                                installDirLookup = new FixedValue<string>(targetDir);
                            }
                        }
                    } else {
                        // "<SYS>" and "<WINDIR>" prefixes are matched ignoring case and mark the
                        // destination as SYS; every other fixed folder is PRODUCT.
                        if (verifyInfo.InstallDirName.StartsWith("<SYS>", StringComparison.OrdinalIgnoreCase) || verifyInfo.InstallDirName.StartsWith("<WINDIR>", StringComparison.OrdinalIgnoreCase)) {
                            fileType = QualifiedDestinationType.SYS;
                        } else {
                            fileType = QualifiedDestinationType.PRODUCT;
                        }
                        // The fixed folder text, placeholders included, is handed to
                        // Utility.GetPathAsLookup unchanged.
                        installDirLookup = Utility.GetPathAsLookup(verifyInfo.InstallDirName);
                        
                    }
                }
                // One destination is made per VERIFYINFO section, and its files are added in
                // reference-file order.
                QualifiedDestination destination = new QualifiedDestination(installDirLookup, fileType);

                // Loop through the file names available for this section
                foreach (FileDetails fileDetail in verifyInfo.Files ?? new FileDetails[0]) {
                    // Create the qualified file object associated with this entry in the reference file
                    QualifiedFile qFile = new QualifiedFile(fileDetail.FilePath);
                    // SYS files get no version or checksum checks but can still get a registration
                    // check below.
                    if (fileType != QualifiedDestinationType.SYS) {
                        if (!string.IsNullOrEmpty(fileDetail.Version)) {
                            FileVersionCheck versionCheck = new FileVersionCheck(fileDetail.Version);
                            qFile.AddFileCheck(versionCheck);
                        }

                        if (!string.IsNullOrEmpty(fileDetail.Checksum)) {
                            UInt16 crcChecksum;
                            try {
                                // The checksum is read as hexadecimal into 16 bits: "1A2B" gives
                                // 6699, while "12345" exceeds 0xFFFF and overflows. All three
                                // parse failures are rethrown as ArgumentException naming
                                // contents, which aborts the extraction.
                                crcChecksum = Convert.ToUInt16(fileDetail.Checksum, 16);
                            } catch (ArgumentException) {
                                throw new ArgumentException("contains an invalid checksum", "contents");
                            } catch (FormatException) {
                                throw new ArgumentException("contains an invalid checksum", "contents");
                            } catch (OverflowException) {
                                throw new ArgumentException("contains an invalid checksum", "contents");
                            }
                            OldChecksumCheck crcCheck = new OldChecksumCheck(crcChecksum);
                            qFile.AddFileCheck(crcCheck);
                        }
                    }

                    if (fileDetail.RegisteredSpecified) {
                        // A registration check is considered only when Registered was explicitly
                        // set to no and the install directory resolves to a non-empty path. The
                        // full path is that directory combined with the file's relative path.
                        if (fileDetail.Registered == YesNo.no && !string.IsNullOrEmpty(destination.Lookup.GetValue())) {
                            string fileName = Path.Combine(destination.Lookup.GetValue(), fileDetail.FilePath);
                            string extension = Path.GetExtension(fileDetail.FilePath);
                            // The .dll extension is compared lower-cased and trimmed, and a DLL
                            // gets a check only if Utility.IsComRegisterable accepts its full
                            // path. .ocx and .exe files always get one and are compared
                            // lower-cased without trimming.
                            if (String.Equals(extension.ToLower().Trim(), ".dll")) {
                                if (Utility.IsComRegisterable(fileName)) {
                                    RegistrationCheck registrationCheck = new RegistrationCheck();
                                    qFile.AddFileCheck(registrationCheck);
                                }
                            } else if (String.Equals(extension.ToLower(), ".ocx") || String.Equals(extension.ToLower(), ".exe")) {
                                RegistrationCheck registrationCheck = new RegistrationCheck();
                                qFile.AddFileCheck(registrationCheck);
                            }                            
                        }
                    }
                    // Add this file to the destination
                    destination.AddQualifiedFile(qFile);
                }
                // Once all files are added to the QualifiedDestination, add it to the list
                destinations.Add(destination);
            }

            // Return a list of all qualified destinations
            return destinations;
        }

        /// <summary>
        /// Gets a collection of all RegistryCheck objects given input data
        /// </summary>
        /// <param name="featureId">Filters the output checks based on this feature (Use null to get all keys)</param>
        /// <param name="contents">Source data for checks</param>
        /// <returns>A collection of all RegistryChecks that match search criteria</returns>
        private static List<RegistryCheck> ExtractRegistryChecks(string featureId, ReferenceFileContents contents) {
            // Checks are deduplicated by key name and value name as they are built, so the
            // returned list has at most one entry per key and value pair.
            List<RegistryCheck> checks = new List<RegistryCheck>();

            foreach (RegistryChecks sectionData in contents.RegistryChecks ?? new RegistryChecks[0]) {                
                foreach (RegistryKeysToQualify regKey in sectionData.RegistryKeys ?? new RegistryKeysToQualify[0]) {
                    // With a null featureId, only keys that list no features pass; with a feature
                    // name, only keys listing that exact name pass.
                    if (false == IncludeForFeature(featureId, regKey.FEATURES)) {
                        continue;
                    }
                    // Should only have one value, but to be safe we will loop through them
                    foreach (ExpectedKeyValue keyValue in regKey.Values ?? new ExpectedKeyValue[0]) {                        
                        RegistryCheck check;
                        // Data takes four forms. Empty data uses the two-argument constructor.
                        // "dword:" is followed by a hex number or <VARIABLE>. "<VARIABLE>" alone
                        // passes the String kind. Anything else is an expected string value.
                        if (string.IsNullOrEmpty(keyValue.Data)) {
                            check = new RegistryCheck(regKey.KeyName, keyValue.Name);
                        } else if (keyValue.Data.StartsWith("dword:", StringComparison.OrdinalIgnoreCase)) {
                            string value = keyValue.Data.Substring("dword:".Length);
                            // "dword:<VARIABLE>", matched ignoring case, passes
                            // RegistryValueKind.DWord instead of a number.
                            if (String.Equals("<VARIABLE>", value, StringComparison.OrdinalIgnoreCase)) {
                                check = new RegistryCheck(regKey.KeyName, keyValue.Name, RegistryValueKind.DWord);
                            } else {
                                try {
                                    // The hex text is read as a 32-bit integer: "0000001f" gives
                                    // 31. Base-16 conversion reads eight digits as two's
                                    // complement, so "ffffffff" gives -1, while nine significant
                                    // digits overflow and become ArgumentException.
                                    int regValue = Convert.ToInt32(value, 16);
                                    check = new RegistryCheck(regKey.KeyName, keyValue.Name, regValue);                                    
                                } catch (ArgumentException) {
                                    throw new ArgumentException("invalid dword registry entry found", "contents");                                    
                                } catch (FormatException) {
                                    throw new ArgumentException("invalid dword registry entry found", "contents");                                    
                                } catch (OverflowException) {
                                    throw new ArgumentException("invalid dword registry entry found", "contents");                                    
                                }
                            }
                        } else if (string.Equals("<VARIABLE>", keyValue.Data, StringComparison.OrdinalIgnoreCase)) {
                            check = new RegistryCheck(regKey.KeyName, keyValue.Name, RegistryValueKind.String);
                        } else {
                            check = new RegistryCheck(regKey.KeyName, keyValue.Name, keyValue.Data);
                        }
                        // The first check goes straight into the empty list; every later one is
                        // merged against the list.
                        if (checks.Count > 0) {
                            CheckAndAddRegEntries(check, checks);
                        } else {
                            checks.Add(check);
                        }                        
                    }
                }
            }
            return checks;
        }

        /// <summary>
        /// Linear scan for an entry with the same key name and value name. A later duplicate
        /// overwrites only the earlier entry's ExpectedValue, keeping that entry's object and
        /// position; with no match, the new check is appended.
        /// </summary>
        private static void CheckAndAddRegEntries(RegistryCheck regCheck, List<RegistryCheck> regEntries) {
            foreach (var entry in regEntries) {
                if (regCheck.KeyName.Equals(entry.KeyName) && regCheck.ValueName.Equals(entry.ValueName)) {
                    if (entry.ExpectedValue == null && regCheck.ExpectedValue == null) return;
                    // object.Equals covers nulls and boxed values, so equal expected values leave
                    // the existing entry unchanged.
                    if (object.Equals(entry.ExpectedValue, regCheck.ExpectedValue)) return;
                    entry.ExpectedValue = regCheck.ExpectedValue;
                    return;
                }
            }
            regEntries.Add(regCheck);
        }

        /// <summary>
        /// Turns a given RegistryCheckHive into a string
        /// </summary>
        /// <param name="hive">Hive to convert to a string</param>
        /// <returns>A string representing a hive and ending in a backslash</returns>
        /// <exception cref="ArgumentException">hive was an unknown value</exception>
        private static string RegHiveToString(RegistryChecks.RegistryCheckHive hive) {
            switch (hive) {
                case RegistryChecks.RegistryCheckHive.HKLM:
                    return @"HKEY_LOCAL_MACHINE\";
                case RegistryChecks.RegistryCheckHive.HKCR:
                    return @"HKEY_CLASSES_ROOT\";
                case RegistryChecks.RegistryCheckHive.HKCU:
                    return @"HKEY_CURRENT_USER\";
                case RegistryChecks.RegistryCheckHive.HKUSRS:
                    return @"HKEY_USERS\";
                default:
                    throw new ArgumentException("unknown registry hive", "hive");
            }
        }

        /// <summary>
        /// Determines whether or not an entry with the given features set should be included for this particular feature
        /// </summary>
        /// <param name="feature">Feature to check against array of features</param>
        /// <param name="features">List of features for a given check (as read from xml file)</param>
        /// <returns>True if the feature should be included in this feature check</returns>
        private static bool IncludeForFeature(string feature, string[] features) {
            // If the passed in feature is null, include only entries without features
            if (null == feature) {
                // For example, a key with FEATURES null or empty is included, and one listing any
                // feature is left out.
                return (null == features || features.Length == 0);
            }
            if (null == features) {
                return false;
            }
            // If the feature is in the feature list, return true
            return (null != Array.Find(features,feature.Equals));
        }

    }
}

/*
 * Reads a legacy INI product configuration into install-type detectors and patch-key records, then
 * builds a qualification manifest from the reference file of the one detected install type, with
 * add-on and patch reference files found through the registry merged on top. The constructor
 * checks the path and runs ReadConfiguration, which reads the product name, the product path
 * lookup, the Install section and the Registry section, in that order. GetManifest picks the
 * single installed ProductSearch, loads its reference file and hands the result to
 * ApplyPatchesAndAddons. That method merges add-ons from position 100 down to 41, then patches
 * from 1 up to 40. The three dictionaries are shared by both methods and cleared on each
 * GetManifest call, while _patchKeys keeps growing across calls.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Microsoft.Win32;
using Agilent.IQ.Common;
using Agilent.IQ.Common.Lookups;
using Agilent.IQ.QualificationLogic;
using System.Diagnostics;
using Agilent.IQ.DataTypes;

namespace Agilent.IQ.ReferenceFileLoader
{
    public class LegacyProductConfiguration
    {
        // Sections names.
        private const string INI_PRODUCT_SECTION = "Product";
        private const string INI_INSTALL_SECTION = "Install";
        private const string INI_PATHREG_SECTION = "PathReg";

        // Key names
        private const string INI_PRODUCT_NAME = "productname";

        // Key name for the Install section
        private const string INI_INSTALL_TYPE = "Type";
        /// <summary>
        /// When ValueData is non-empty, the Install section is parsed as a full lookup and paired
        /// with this value; when it is empty, the Install Source key is checked only for presence
        /// under HKLM.
        /// </summary>
        private const string INI_INSTALL_VALUEDATA = "ValueData";
        /// <summary>
        /// A positive MultiLanguage value lets the AdditionalXxx1 keys replace the Install
        /// prerequisite, but only when the original prerequisite reports installed while the
        /// configuration is being read.
        /// </summary>
        private const string INI_MULTI_LANGUAGE = "MultiLanguage";
        private const string INI_LOOKUP_ADDITIONAL_SOURCE_TYPE = "AdditionalSourceType1";
        private const string INI_ADDITIONAL_PATH_REG = "AdditionalPathReg1";
        private const string INI_ADDITIONAL_STRING_NAME = "AdditionalStringName1";
        private const string INI_ADDITIONAL_STRING_VALUE = "AdditionalStringValue1";
        private const string INI_ADDITIONAL_CHECK_TYPE = "AdditionalType1";

        /// <summary>
        /// Parsed by ReadLookupFromSection; its lookup is the root for every &lt;product&gt; path
        /// in the file.
        /// </summary>
        private const string INI_PRODUCTPATH_SECTION = "ProductPath";

        // Key names for the InstallType# sections
        private const string INI_INSTALLTYPE_SECTION = "InstallType";
        /// <summary>
        /// In numbered install types, DName, RefFile, SourceType and the other keys get the type
        /// number appended, e.g. RefFile2; the Type 0 layout reads plain RefFile instead.
        /// </summary>
        private const string INI_INSTALLTYPE_DIRNAME = "DName";
        private const string INI_INSTALLTYPE_REFFILE = "RefFile";

        /// <summary>
        /// Declared count of numbered install types; ReadInstallSection requires it to match the
        /// number actually read.
        /// </summary>
        private const string INI_INSTALLTYPE_NUMBER = "number";
        private const string INI_INSTALLTYPE_SOURCETYPE = "SourceType";
        private const string INI_INSTALLTYPE_FILEPATH = "FilePath";
        private const string INI_INSTALLTYPE_FILEPRESENCE = "FilePresence";
        private const string INI_INSTALLTYPE_PATHKEY = "PathKey";
        private const string INI_INSTALLTYPE_STRINGNAME = "StringName";
        private const string INI_INSTALLTYPE_STRINGVALUE = "StringValue";

        /// <summary>
        /// Keys shared by any section handled by ReadLookupFromSection, i.e. ProductPath and, when
        /// ValueData is set, Install.
        /// </summary>
        private const string INI_LOOKUP_SOURCETYPE = "SourceType";
        private const string INI_LOOKUP_SOURCE = "Source";
        private const string INI_LOOKUP_SECTIONNAME = "SectionName";
        private const string INI_LOOKUP_VALUENAME = "ValueName";
        /// <summary>
        /// Optional integer passed straight to RegistryLookup; a non-numeric value is rejected.
        /// </summary>
        private const string INI_LOOKUP_DELCHARS = "DelEndChars";

        // Key names for the Registry# sections
        private const string INI_REGISTRY_SECTION = "Registry";

        /// <summary>
        /// Registry section keys, each suffixed with the entry number n (SourceType1, PathReg1,
        /// ...).
        /// </summary>
        private const string INI_REGISTRY_NUMBER = "number";
        private const string INI_REGISTRY_SOURCETYPE = "SourceType";
        private const string INI_REGISTRY_TYPE = "Type";
        private const string INI_REGISTRY_PATHREG = "PathReg";
        private const string INI_REGISTRY_STRINGNAME = "StringName";
        private const string INI_REGISTRY_STRINGVALUE = "StringValue";

        /// <summary>
        /// For file entries, "Type"n carries the check kind (Checksum or anything else) and
        /// "TypeValue"n the expected value.
        /// </summary>
        private const string INI_REGISTRY_FILE_STRINGNAME = "Type";
        private const string INI_REGISTRY_FILE_STRINGVALUE = "TypeValue";


        // Key names for the PathReg and keys
        private const string INI_PATHREG_NUMBER = "number";
        /// <summary>
        /// Keys of a PathReg n section; ReadPatchKeyInfo reads them only with suffix 1, since each
        /// section may hold one key.
        /// </summary>
        private const string INI_PATHREG_PATHKEY = "Pathkey";
        private const string INI_PATHREG_STRINGNAME = "StringName";
        private const string INI_PATHREG_STRINGVALUE = "StringValue";
        /// <summary>
        /// PatchKey differs from Pathkey by one letter; both are required and are separate
        /// arguments to PatchKeyInfo.
        /// </summary>
        private const string INI_PATHREG_PATCHKEY = "PatchKey";
        private const string INI_PATHREG_KEYNAME = "KeyName";
        /// <summary>
        /// Parsed as an int; ApplyPatchesAndAddons treats 1 to 40 as patches, 41 to 100 as add-ons
        /// and ignores other values.
        /// </summary>
        private const string INI_PATHREG_BITPOS = "BitPos";

        /// <summary>
        /// Filled once by ReadInstallSection; GetManifest needs exactly one of these to report
        /// installed.
        /// </summary>
        private readonly List<ProductSearch> _installTypes = new List<ProductSearch>(); // The legacy Type#, SourceType# sections
        /// <summary>
        /// Seeded from the Registry section at construction and appended to by each
        /// ApplyPatchesAndAddons registry probe; entries are never removed.
        /// </summary>
        private readonly List<PatchKeyInfo> _patchKeys = new List<PatchKeyInfo>(); // The legacy "PathReg" sections, built from information obtained from DValueRW

        /// <summary>
        /// Patches (bit positions 1 to 40) detected during the current GetManifest call; added to
        /// the manifest after all merges.
        /// </summary>
        private SortedDictionary<int, ManifestPatchInfo> patchInfoDictionary = new SortedDictionary<int, ManifestPatchInfo>();

        /// <summary>
        /// Add-ons (bit positions 41 to 100) detected during the current GetManifest call, handled
        /// like patchInfoDictionary.
        /// </summary>
        private SortedDictionary<int, ManifestPatchInfo> addonInfoDictionary = new SortedDictionary<int, ManifestPatchInfo>();

        /// <summary>
        /// The same instance goes to every ReferenceFileReader.FromReferenceFile call within one
        /// GetManifest call, so base, add-on and patch reads all record destinations into one map.
        /// </summary>
        private Dictionary<string, QualifiedDestination> fileDestinationDictionary = new Dictionary<string, QualifiedDestination>();

        private static readonly TraceSource TRACE = new TraceSource("IniConfigReader");

        /// <summary>
        /// Initializes a new instance of the <see cref="LegacyProductConfiguration"/> class.
        /// </summary>
        /// <param name="iniPath">The ini path.</param>
        /// <exception cref="ArgumentNullException">Thrown if the argument is null or empty</exception>
        /// <exception cref="FileNotFoundException">Thrown if the <see cref="iniPath"/> parameter cannot be resolved to a file on disk</exception>
        /// <exception cref="FormatException">Thrown if the configuration file contains invalid or unexpected content</exception>
        public LegacyProductConfiguration(string iniPath)
        {
            // Per the documented contract, this raises ArgumentNullException for null or empty
            // input before any file access.
            Validate.IsNotNullOrEmpty(iniPath, "iniPath");

            // Checked before FileName is set, so every later GetIniValue call can assume the file
            // existed at construction.
            if (!File.Exists(iniPath))
                throw new FileNotFoundException(iniPath);

            FileName = iniPath;
            try
            {
                // Any failure, FormatException included, is traced with the file name and rethrown
                // with "throw;", which keeps the original stack trace.
                ReadConfiguration();
            }
            catch (Exception)
            {
                TraceError("INI configuration file {0} could not be read", FileName);
                throw;
            }
        }

        /// <summary>
        /// Gets the <see cref="QualificationManifest"/> built from this configuration.
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate",
           Justification = "Non-trivial method, not suitable as a property")]
        public QualificationManifest GetManifest(string sfvInstallFolder)
        {
            // First make sure we only have one install type
            ProductSearch installType = null;
            // Scans every install type so a second installed one can be detected; detection runs
            // again on each call, so results can differ between calls.
            foreach (ProductSearch item in InstallTypes)
            {
                if (!item.ProductIsInstalled())
                    continue;

                TraceVerbose("Install type {0} (Reference file {1}) is installed", item.DName, item.ReferenceFile);

                // A second installed type aborts with a dialog and null; the caller gets no
                // exception and no manifest.
                if (installType != null)
                {
                    TraceError("Product {0} found multiple install types, which is not allowed.", FileName);
                    MessageBox.Show("Product " + ProductName + "found multiple install types in the configuration file" + Path.GetFullPath(FileName) + ", which is not allowed.", "Software Verification Tool");
                    return null;
                }

                installType = item;
            }

            // Also reached when ReadConfiguration stopped early because ProductPath was null,
            // which leaves the install-type list empty.
            if (installType == null)
            {
                TraceWarning("No installed types found for product {0}", ProductName);
                return null;
            }

            string referenceFile;
            try
            {
                // ReferenceFile already has the <product>\IQTWizard\ prefix removed. For example,
                // "Sub\Ref.xml" with folder "C:\Tool" gives "C:\Tool\Sub\Ref.xml"; with no folder
                // it becomes "..\Sub\Ref.xml", resolved against the current directory.
                if (string.IsNullOrEmpty(sfvInstallFolder))
                    referenceFile = Path.Combine(@"..\", installType.ReferenceFile);
                else
                    referenceFile = Path.Combine(sfvInstallFolder, installType.ReferenceFile);

                // GetFullPath rejects malformed paths with ArgumentException, which the catch
                // below turns into a null result.
                referenceFile = Path.GetFullPath(referenceFile);
            }
            catch (ArgumentException)
            {
                TraceError("Failed to get the full path for install type {0} on product {1}", installType.DName, ProductName);
                return null;
            }

            if(!File.Exists(referenceFile))
            {
                TraceError("The base reference file path for install type {0} was not found. (Path: {1})", installType.DName, referenceFile);
                MessageBox.Show("Base reference file " + referenceFile + " is missing although product: " + ProductName + " is detected. Verification for this product cannot be performed!", "Software Verification Tool");
                return null;
            }
 
            try
            {
                // ApplyPatchesAndAddons loads this same file again to read its PatchIdInfo.
                ReferenceFileContents rfContents = Utility.LoadReferenceFile(referenceFile);

                // A later call on this configuration starts from empty dictionaries again.
                fileDestinationDictionary.Clear();
                patchInfoDictionary.Clear();
                addonInfoDictionary.Clear();
                // The reader records destinations into the freshly cleared shared map; later
                // add-on and patch reads extend the same map.
                QualificationManifest manifest = ReferenceFileReader.FromReferenceFile(rfContents,fileDestinationDictionary);
                manifest.RefFileName = Path.GetFileName(referenceFile);

                // The product folder is resolved against the executing assembly's directory, not
                // the current directory as the reference file path above is.
                string folderName = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                string productFolder = null;
                // Example: product "X" with the assembly in "C:\App\bin" and no folder gives
                // "C:\App\IQProducts\X\". With folder "C:\Tool" the combined path is rooted, so
                // Path.Combine drops the assembly folder and the result is
                // "C:\Tool\IQProducts\X\".
                if (string.IsNullOrEmpty(sfvInstallFolder))
                    productFolder = @"..\IQProducts\" + ProductName + @"\";
                else
                    productFolder = sfvInstallFolder+@"\IQProducts\" + ProductName + @"\";
                manifest.BaseProductFolder =  Path.GetFullPath(Path.Combine(folderName, productFolder));

                // Patch and add-on reference files are looked up next to the base reference file.
                ApplyPatchesAndAddons(manifest, Path.GetDirectoryName(referenceFile), referenceFile);

                manifest.ProductNameLookup = new FixedValue<string>(ProductName);
                return manifest;
            }
            catch(Exception ex)
            {
                TraceError("Failed to load reference file at {0}, consult exception information.", referenceFile);
                MessageBox.Show("Failed to load reference file " + referenceFile + " for the product " + ProductName + ".  Exception information: " + ex.Message, "Software Verification Tool");
                return null;
            }
        }

        /// <summary>
        /// Builds a sorted set of installed patch keys from the Registry section entries plus
        /// registry values probed under the base file's patch key, then merges each key's reference
        /// file into baseManifest. It also records a ManifestPatchInfo for each installed key whose
        /// position is from 1 to 100.
        /// </summary>
        private void ApplyPatchesAndAddons(QualificationManifest baseManifest, string refFileDir, string baseRefFilePath)
        {
            // Apply the patches
            ReferenceFileContents baseRefFile = Utility.LoadReferenceFile(baseRefFilePath);
            // PatchIdInfo from the base reference file names the registry key and value prefixes
            // used for probing.
            PatchInfo baseRefFilePatchInfo = baseRefFile.PatchIdInfo;
            IProductSearchItem patchesKeySearch;
            // Drops everything up to and including the first backslash, i.e. the hive name:
            // "HKEY_LOCAL_MACHINE\Software\P" becomes "Software\P". With no backslash, IndexOf
            // gives -1, so the whole string is kept.
            string patchesKeyPath = baseRefFilePatchInfo.PatchKeyName.Substring(baseRefFilePatchInfo.PatchKeyName.IndexOf(@"\") + 1);
            patchesKeySearch = new RegistryKeyPresenceProductDetection(Registry.LocalMachine, patchesKeyPath);
            // The one counter is reused by all three loops below, each resetting it first.
            int i = 1;

            // When the key is absent, no probing happens, but keys already in _patchKeys from the
            // INI file are still processed below.
            if (patchesKeySearch.ProductIsInstalled())
            {
                RegistryLookup rLook = null;
                string addonKey = null;
                // Probes value names numbered 1 to 40, the same range later treated as patches.
                while (i <= 40)
                {
                    // Pads to two digits: a prefix "P" gives value names P01 to P09, then P10 to
                    // P40.
                    if (i < 10)
                    {
                        addonKey = baseRefFilePatchInfo.PatchValueName + "0" + i;
                        rLook = new RegistryLookup(@"HKEY_LOCAL_MACHINE\" + patchesKeyPath, addonKey);
                    }
                    else
                    {
                        addonKey = baseRefFilePatchInfo.PatchValueName + i;
                        rLook = new RegistryLookup(@"HKEY_LOCAL_MACHINE\" + patchesKeyPath, addonKey);
                    }
                    // A key probed by an earlier call is already in the list.
                    if (rLook.GetValue() != null && !_patchKeys.Exists(key => key.PatchNameNode == patchesKeyPath && key.PatchNameValueName == addonKey))
                    {
                        // The value name probed (e.g. P03) becomes the reference file name and its
                        // registry data the patch name value. Bit position i is always 1 to 40, so
                        // probed entries always land in the patch range. The patches key path is
                        // stripped of its hive like patchesKeyPath.
                        PatchKeyInfo patchKeyInfo = new PatchKeyInfo(patchesKeySearch, patchesKeyPath,
                            addonKey, rLook.GetValue(), baseRefFilePatchInfo.PatchesKeyName.Substring(baseRefFilePatchInfo.PatchesKeyName.IndexOf(@"\") + 1),
                            baseRefFilePatchInfo.PatchesValueName, i);
                        _patchKeys.Add(patchKeyInfo);
                    }
                    
                    i++;
                }
            }

            // Keys are ordered and de-duplicated by PatchKeyComparer. Adding an installed position
            // the comparer treats as equal to one already present throws ArgumentException, e.g.
            // an INI entry with BitPos 3 plus a probed P03; GetManifest catches it.
            SortedDictionary<int, PatchKeyInfo> manifestPatchInfoDictionary = new SortedDictionary<int, PatchKeyInfo>(new PatchKeyComparer());

            foreach (PatchKeyInfo patchKeyInfo in _patchKeys)
            {
                // Detection runs now, so only keys installed at this moment take part in the
                // merge.
                if (patchKeyInfo.PatchSearch.ProductIsInstalled())
                {
                    manifestPatchInfoDictionary.Add(patchKeyInfo.PatchKeyBitPosition, patchKeyInfo);
                    // Positions outside 1 to 100 stay in manifestPatchInfoDictionary, but neither
                    // merge loop reaches them and no ManifestPatchInfo is recorded for them.
                    if (patchKeyInfo.PatchKeyBitPosition <= 100 && patchKeyInfo.PatchKeyBitPosition > 40)
                    {
                        //Addons
                        addonInfoDictionary.Add(patchKeyInfo.PatchKeyBitPosition, new ManifestPatchInfo(patchKeyInfo.PatchNameValue, "",patchKeyInfo.PatchKeyBitPosition));
                    }
                    else if (patchKeyInfo.PatchKeyBitPosition >= 1 && patchKeyInfo.PatchKeyBitPosition <= 40)
                    {
                        //Patches
                        patchInfoDictionary.Add(patchKeyInfo.PatchKeyBitPosition, new ManifestPatchInfo(patchKeyInfo.PatchNameValue,"",patchKeyInfo.PatchKeyBitPosition));
                    }
                }
            }
            // Add-ons are merged from the highest position down (100, 99, ... 41), and all of them
            // before any patch.
            i = 100;
            while (i >= 41)
            {
                if (manifestPatchInfoDictionary.ContainsKey(i))
                {
                    // The key's value name plus ".xml" names the add-on file in the base file's
                    // folder; unlike patches, no other folder is tried.
                    string updatedRefFileName = manifestPatchInfoDictionary[i].PatchNameValueName + ".xml";
                    
                    ReferenceFileContents updatedRefFile = Utility.LoadReferenceFile(Path.Combine(refFileDir, updatedRefFileName));

                    // Only the patch name value is given as a fixed lookup; the other lookups are
                    // fixed empty strings, and the shared destination map is passed on.
                    QualificationManifest updatedManifest = ReferenceFileReader.FromReferenceFile(new FixedValue<string>(manifestPatchInfoDictionary[i].PatchNameValue), new FixedValue<string>(""),new FixedValue<string>(""), new FixedValue<string>(""),null, updatedRefFile,fileDestinationDictionary);
                    baseManifest.Update(updatedManifest);
                }

                i--;
            }

            // Patches are merged in ascending order 1 to 40, after every add-on, so a later Update
            // sees the result of all earlier ones.
            i = 1;
            while (i <= 40)
            {
                if (manifestPatchInfoDictionary.ContainsKey(i))
                {
                    // The base file's folder is tried first; the product's IQTWizard tree is the
                    // fallback.
                    string patchRefFileName = Path.Combine(refFileDir, manifestPatchInfoDictionary[i].PatchNameValueName + ".xml");
                    if (!File.Exists(patchRefFileName))
                    {
                        // Builds IQTWizard plus the last segment of refFileDir (with its leading
                        // backslash) plus the file name. For example, refFileDir
                        // "C:\Tool\Ref\Prod" and value name "P02" give "IQTWizard\Prod\P02.xml",
                        // which is then combined with the current product path.
                        string patchDir = "IQTWizard" + refFileDir.Substring(refFileDir.LastIndexOf(@"\")) + @"\" + manifestPatchInfoDictionary[i].PatchNameValueName + ".xml";
                        patchRefFileName = Path.Combine(this.ProductPathLookup.GetValue(), patchDir);

                        if(!File.Exists(patchRefFileName))
                        {
                            // Propagates to GetManifest, which reports it and returns null; Update
                            // calls already applied to baseManifest are not undone.
                            throw new FileNotFoundException(patchRefFileName);
                        }
                    }

                    ReferenceFileContents patchRefFile = Utility.LoadReferenceFile(patchRefFileName);
                    QualificationManifest patchManifest = ReferenceFileReader.FromReferenceFile(new FixedValue<string>(manifestPatchInfoDictionary[i].PatchNameValue), new FixedValue<string>(""), new FixedValue<string>(""), new FixedValue<string>(""), null, patchRefFile,fileDestinationDictionary);
                    baseManifest.Update(patchManifest);
                }
                i++;
            }

            // After applying all the manifest files, we need to add the
            // patch file infos to the existing manifest
            foreach (ManifestPatchInfo patchFileInfo in addonInfoDictionary.Values)
            {
                // SortedDictionary enumerates in ascending position order, so add-ons are recorded
                // 41 upward even though they were merged 100 downward.
                baseManifest.AddPatches(patchFileInfo);
            }

            // Patch infos are recorded after all add-on infos, in ascending position order.
            foreach (ManifestPatchInfo patchInfo in patchInfoDictionary.Values)
            {
                baseManifest.AddPatches(patchInfo);
            }
        }

        



        private void ReadConfiguration()
        {
            //Get the product name from product
            ProductName = Utility.GetIniValue(FileName, INI_PRODUCT_SECTION, INI_PRODUCT_NAME);
            // The product name is required because dialogs, the product folder path and ToString
            // all depend on it.
            if (string.IsNullOrEmpty(ProductName))
            {
                throw CreateFormatException(INI_PRODUCT_SECTION, INI_PRODUCT_NAME, "The value was not present or empty");
            }

            // Must run before the Install and Registry sections: ReadInstallType substitutes
            // ProductPath for <product>, and ExpandPath throws if ProductPathLookup is not yet
            // set.
            ReadProductPathSection();

            // Evaluates the lookup immediately. If it yields null, or the lookup itself is null
            // because a file-based source did not exist, reading stops with no install types and
            // no registry entries, and GetManifest later returns null.
            if (this.ProductPath == null)
                return;

            ReadInstallSection();
            ReadRegistrySection();
        }

        



        



        



        /// <summary>
        /// Reads the [ProductPath] section to determine the effective product path
        /// </summary>
        private void ReadProductPathSection()
        {
            // May assign null when a file-type source expands to a path that does not exist.
            ProductPathLookup = ReadLookupFromSection(INI_PRODUCTPATH_SECTION);
        }

        private void ReadInstallSection()
        {
            // Type 0 selects a single unnumbered RefFile; a positive value selects the numbered
            // InstallType entries.
            string iniInstallTypeValue = Utility.GetIniValue(FileName, INI_INSTALL_SECTION, INI_INSTALL_TYPE);
            int installType;
            if (!int.TryParse(iniInstallTypeValue, out installType) || installType < 0)
            {
                throw CreateFormatException(INI_INSTALL_SECTION, INI_INSTALL_TYPE,"the field was not a non-negative integer as expected");
            }

            int i;
            string iniValueData = Utility.GetIniValue(FileName, INI_INSTALL_SECTION, INI_INSTALL_VALUEDATA);

            string iniMultiLanguage = Utility.GetIniValue(FileName, INI_INSTALL_SECTION, INI_MULTI_LANGUAGE);
            // Optional; missing or empty leaves 0, which disables the additional checks.
            int multiLanguage = 0;
            if (!string.IsNullOrEmpty(iniMultiLanguage))
            {
                if (!int.TryParse(iniMultiLanguage, out multiLanguage) || multiLanguage < 0)
                {
                    throw CreateFormatException(INI_INSTALL_SECTION, INI_MULTI_LANGUAGE, "the field was not a non-negative integer as expected");
                }
            }

            IProductSearchItem prereqSearch;
            // Empty ValueData means only the presence of the HKLM key named by Source is checked.
            if (string.IsNullOrEmpty(iniValueData))
            {
                string pathKey = Utility.GetIniValue(FileName, INI_INSTALL_SECTION, INI_LOOKUP_SOURCE);
                prereqSearch = new RegistryKeyPresenceProductDetection(Registry.LocalMachine, pathKey);
            }
            else
            {
                // Otherwise the whole section is parsed as a lookup (SourceType, Source,
                // ValueName, ...) and paired with ValueData.
                IValueLookup<string> lookup = ReadLookupFromSection(INI_INSTALL_SECTION);
                prereqSearch = new LookupProductDetection(lookup, iniValueData);
            }

            // The single & evaluates ProductIsInstalled even when multiLanguage is 0. The
            // replacement is decided once here, at read time, not at each later detection.
            if (multiLanguage > 0 & prereqSearch.ProductIsInstalled())
            {
                string iniAdditionalSourceType = Utility.GetIniValue(FileName, INI_INSTALL_SECTION, INI_LOOKUP_ADDITIONAL_SOURCE_TYPE);
                string iniAdditionalPathReg = Utility.GetIniValue(FileName, INI_INSTALL_SECTION, INI_ADDITIONAL_PATH_REG);
                string iniAdditionalStringName = Utility.GetIniValue(FileName, INI_INSTALL_SECTION, INI_ADDITIONAL_STRING_NAME);
                string iniAdditionalStringValue = Utility.GetIniValue(FileName, INI_INSTALL_SECTION, INI_ADDITIONAL_STRING_VALUE);
                string iniAdditionalCheckType = Utility.GetIniValue(FileName, INI_INSTALL_SECTION, INI_ADDITIONAL_CHECK_TYPE);
                if (string.IsNullOrEmpty(iniAdditionalPathReg))
                {
                    throw CreateFormatException(INI_INSTALL_SECTION, INI_ADDITIONAL_PATH_REG, "was not present or was empty");
                }

                if (string.IsNullOrEmpty(iniAdditionalStringName))
                {
                    throw CreateFormatException(INI_INSTALL_SECTION, INI_ADDITIONAL_STRING_NAME, "was not present or was empty");
                }

                // Ordinal comparison: only lowercase "registry" applies the replacement; any other
                // value leaves the original prerequisite in place even though the keys were
                // validated.
                if (string.Equals(iniAdditionalSourceType, "registry", StringComparison.Ordinal))
                {
                    // "checkkey", ignoring case and surrounding spaces, means key presence; any
                    // other type compares AdditionalStringName1 under the key with
                    // AdditionalStringValue1.
                    if (iniAdditionalCheckType.ToLower().Trim() == "checkkey")
                    {
                        prereqSearch = new RegistryKeyPresenceProductDetection(Registry.LocalMachine, iniAdditionalPathReg);
                    }
                    else
                    {
                        RegistryLookup prereqLookup = new RegistryLookup(@"HKEY_LOCAL_MACHINE\" + iniAdditionalPathReg, iniAdditionalStringName);
                        prereqSearch = new LookupProductDetection(prereqLookup, iniAdditionalStringValue);
                    }
                }
                
            }
            
            if (installType == 0)
            {
                
                string referenceFile = Utility.GetIniValue(FileName, INI_INSTALLTYPE_SECTION, INI_INSTALLTYPE_REFFILE);
                if (string.IsNullOrEmpty(referenceFile))
                {
                    throw CreateFormatException(INI_INSTALLTYPE_SECTION, INI_INSTALLTYPE_REFFILE, "The value was missing or empty");
                }

                
                // The prefix is matched ignoring case and removed:
                // "<product>\IQTWizard\Sub\Ref.xml" becomes "Sub\Ref.xml", which GetManifest later
                // combines with the install folder.
                if (!referenceFile.StartsWith(@"<product>\IQTWizard\", StringComparison.OrdinalIgnoreCase))
                    throw CreateFormatException(INI_INSTALLTYPE_SECTION, INI_INSTALLTYPE_REFFILE, @"must begin with <product>\IQTWizard\");
                referenceFile = referenceFile.Substring(@"<product>\IQTWizard\".Length);
                
                // This type has no directory name and no check of its own; its detection is the
                // prerequisite alone.
                _installTypes.Add(new ProductSearch(referenceFile, prereqSearch));
            }
            else
            {
                string iniInstallTypeNumber = Utility.GetIniValue(FileName, INI_INSTALLTYPE_SECTION, INI_INSTALLTYPE_NUMBER);
                int numberInstallTypes;
                if (!int.TryParse(iniInstallTypeNumber, out numberInstallTypes) || numberInstallTypes <= 0)
                {
                    throw CreateFormatException(INI_INSTALLTYPE_SECTION, INI_INSTALLTYPE_NUMBER, "value was not a positive integer");
                }

                i = 1;
                ProductSearch search;
                // Reads types 1, 2, 3, ... until ReadInstallType returns null, so numbering must
                // be contiguous; a gap ends the list early.
                do
                {
                    search = ReadInstallType(i, prereqSearch);
                    i++;
                    if (search != null)
                    {

                        _installTypes.Add(search);
                    }
                } while (search != null);

                // Example: number=3 with types 1 and 2 defined gives FormatException "found 2
                // install types, expected 3".
                if (_installTypes.Count != numberInstallTypes)
                {
                    throw CreateFormatException(INI_INSTALLTYPE_SECTION, string.Format("found {0} install types, expected {1}", _installTypes.Count, numberInstallTypes));
                }
            }
        }

        /// <summary>
        /// Returns null when entry n is absent or incomplete, which tells the caller the list has
        /// ended; throws for malformed values. Every detection built here includes the shared
        /// prerequisite.
        /// </summary>
        private ProductSearch ReadInstallType(int n, IProductSearchItem prereqSearch)
        {
            string sourceType = Utility.GetIniValue(FileName, INI_INSTALLTYPE_SECTION, INI_INSTALLTYPE_SOURCETYPE + n);
            string dirName = Utility.GetIniValue(FileName, INI_INSTALLTYPE_SECTION, INI_INSTALLTYPE_DIRNAME + n);
            // "NA" in any case means no directory name for the ProductSearch.
            if (string.Equals(dirName, "NA", StringComparison.OrdinalIgnoreCase))
                dirName = null;

            if (string.Equals(sourceType, "file", StringComparison.OrdinalIgnoreCase))
            {
                string filePath = Utility.GetIniValue(FileName, INI_INSTALLTYPE_SECTION, INI_INSTALLTYPE_FILEPATH + n);
                // The match evaluator inserts ProductPath literally, so backslashes and $ in the
                // path are not read as substitution syntax; ProductPath is evaluated at this
                // moment.
                if (filePath.ToLower().Contains("<product>"))
                {
                    filePath = Regex.Replace(filePath, "<product>", match => ProductPath, RegexOptions.IgnoreCase);
                }

                // Validated before the completeness check below, so a bad or missing FilePresence
                // throws even for an entry that would otherwise end the list.
                string filePresence = Utility.GetIniValue(FileName, INI_INSTALLTYPE_SECTION, INI_INSTALLTYPE_FILEPRESENCE + n);
                bool presence;
                if (!TryConvertYesNo(filePresence, out presence))
                {
                    throw CreateFormatException(INI_INSTALLTYPE_SECTION, INI_INSTALLTYPE_FILEPRESENCE + n, "was not a valid yes or no value");
                }

                // Re-reads DName n without the "NA" mapping, so an entry whose DName is "NA" still
                // counts as complete.
                string keyName = Utility.GetIniValue(FileName, INI_INSTALLTYPE_SECTION, INI_INSTALLTYPE_DIRNAME + n);
                string referenceFileName = Utility.GetIniValue(FileName, INI_INSTALLTYPE_SECTION, INI_INSTALLTYPE_REFFILE + n);
                if (string.IsNullOrEmpty(filePath) || string.IsNullOrEmpty(keyName) || string.IsNullOrEmpty(referenceFileName))
                {
                    return null;
                }

                if (!referenceFileName.StartsWith(@"<product>\IQTWizard\", StringComparison.OrdinalIgnoreCase))
                    throw CreateFormatException(INI_INSTALLTYPE_SECTION, INI_INSTALLTYPE_REFFILE, @"must begin with <product>\IQTWizard\");
                referenceFileName = referenceFileName.Substring(@"<product>\IQTWizard\".Length);
                // Pairs the prerequisite with a file-presence check on the expanded path and the
                // expected presence.
                return new ProductSearch(referenceFileName, dirName, new IProductSearchItem[] { prereqSearch, new FilePresenceProductDetection((FixedValue<string>)filePath, presence) });
            }
            else if (string.Equals(sourceType, "registry", StringComparison.OrdinalIgnoreCase))
            {
                string pathKey = Utility.GetIniValue(FileName, INI_INSTALLTYPE_SECTION, INI_INSTALLTYPE_PATHKEY + n);
                string stringName = Utility.GetIniValue(FileName, INI_INSTALLTYPE_SECTION, INI_INSTALLTYPE_STRINGNAME + n);
                string stringValue = Utility.GetIniValue(FileName, INI_INSTALLTYPE_SECTION, INI_INSTALLTYPE_STRINGVALUE + n);
                string referenceFileName = Utility.GetIniValue(FileName, INI_INSTALLTYPE_SECTION, INI_INSTALLTYPE_REFFILE + n);
                // StringName and StringValue are optional here; only PathKey and RefFile decide
                // whether the entry exists.
                if (string.IsNullOrEmpty(pathKey) || string.IsNullOrEmpty(referenceFileName))
                {
                    return null;
                }

                if (!referenceFileName.StartsWith(@"<product>\IQTWizard\", StringComparison.OrdinalIgnoreCase))
                    throw CreateFormatException(INI_INSTALLTYPE_SECTION, INI_INSTALLTYPE_REFFILE, @"must begin with <product>\IQTWizard\");
                referenceFileName = referenceFileName.Substring(@"<product>\IQTWizard\".Length);

                IProductSearchItem lookup;
                // With StringName set, the registry value is compared with StringValue; without
                // it, only the key's presence under HKLM is checked.
                if (!string.IsNullOrEmpty(stringName))
                {
                    RegistryLookup rLook = new RegistryLookup(@"HKEY_LOCAL_MACHINE\" + pathKey, stringName);
                    lookup = new LookupProductDetection(rLook, stringValue);
                }
                else
                {
                    lookup = new RegistryKeyPresenceProductDetection(Registry.LocalMachine, pathKey);
                }
                return new ProductSearch(referenceFileName, dirName, new IProductSearchItem[] { prereqSearch, lookup });
            }
            else if (string.IsNullOrEmpty(sourceType))
            {
                return null;
            }
            else
            {
                // Any other value fails the whole configuration rather than ending the list.
                throw CreateFormatException(INI_INSTALLTYPE_SECTION, INI_INSTALLTYPE_SOURCETYPE, "unexpected value, expected 'file' or 'registry'");
            }
        }

        /// <summary>
        /// Reads a section containing the "SourceType" "Source" "SectionName" and "ValueName" entries
        /// and returns a valuelookup that can read the desired value.
        /// </summary>
        /// <param name="section">The name of the section to read from</param>
        /// <returns></returns>
        /// <exception cref="FormatException">Thrown if the section contained unexpected content or was missing entries expected for the section</exception>
        private IValueLookup<string> ReadLookupFromSection(string section)
        {
            // Source and ValueName are required for both source types and are checked before
            // SourceType is examined.
            string sourceType = Utility.GetIniValue(FileName, section, INI_LOOKUP_SOURCETYPE);
            string source = Utility.GetIniValue(FileName, section, INI_LOOKUP_SOURCE);
            if (string.IsNullOrEmpty(source))
            {
                throw CreateFormatException(section, INI_LOOKUP_SOURCE, "was not present or was empty");
            }

            string valueName = Utility.GetIniValue(FileName, section, INI_LOOKUP_VALUENAME);
            if (string.IsNullOrEmpty(valueName))
            {
                throw CreateFormatException(section, INI_LOOKUP_VALUENAME, "was not present or was empty");
            }

            // Ordinal comparison, so "Registry" with a capital letter falls through to the
            // exception below.
            if (string.Equals(sourceType, "registry", StringComparison.Ordinal))
            {
                string delCharsString = Utility.GetIniValue(FileName, section, INI_LOOKUP_DELCHARS);
                int delChars = 0;
                // DelEndChars is optional and defaults to 0; present but non-numeric text is
                // rejected.
                if (!string.IsNullOrEmpty(delCharsString) && !int.TryParse(delCharsString, out delChars))
                    throw CreateFormatException(section, INI_LOOKUP_DELCHARS, "was not a usable number");

                // Source is a key path relative to HKLM, so the hive prefix is always added here.
                return new RegistryLookup(@"HKEY_LOCAL_MACHINE\" + source, valueName, delChars);
            }
            else if (string.Equals(sourceType, "file", StringComparison.Ordinal))
            {
                string sectionName = Utility.GetIniValue(FileName, section, INI_LOOKUP_SECTIONNAME);
                if (string.IsNullOrEmpty(sectionName))
                {
                    throw CreateFormatException(section, INI_LOOKUP_SECTIONNAME, "was not present or was empty");
                }
                // ExpandPath returns null for a <product> or <windir> path that does not exist,
                // and the method then returns a null lookup instead of throwing.
                string iniPath = ExpandPath(source);
                if (iniPath != null)
                    return new IniLookup(iniPath, sectionName, valueName);
                return null;
            }
            else
            {
                throw CreateFormatException(section, INI_LOOKUP_SOURCETYPE, "the value was not \"registry\" or \"file\"");
            }
        }


        /// <summary>
        /// Collects the INI-defined patch keys into _patchKeys; at construction the list holds
        /// nothing else yet, so its count equals the entries read.
        /// </summary>
        private void ReadRegistrySection()
        {
            string iniRegNumber = Utility.GetIniValue(FileName, INI_REGISTRY_SECTION, INI_REGISTRY_NUMBER);
            // Optional; missing means 0 entries are expected.
            int number = 0;
            if (!string.IsNullOrEmpty(iniRegNumber))
            {
                if (!int.TryParse(iniRegNumber, out number) || number < 0)
                {
                    throw CreateFormatException(INI_REGISTRY_SECTION, INI_REGISTRY_NUMBER, "the value was must be a non-negative integer");
                }
            }

            int i = 1;
            PatchKeyInfo patchKeyInfo;
            // Reads entries 1, 2, ... until one returns null; an absent SourceType n, a missing
            // PathReg n, or an empty PathReg n section all end the list.
            do
            {
                patchKeyInfo = ReadRegistrySearchItem(i++);
                if (patchKeyInfo != null)
                    _patchKeys.Add(patchKeyInfo);
            } while (patchKeyInfo != null);

            // Example: no "number" key but SourceType1 defined gives "found 1 entries, expected
            // 0".
            if (_patchKeys.Count != number)
            {
                throw CreateFormatException(INI_REGISTRY_SECTION, string.Format("found {0} entries, expected {1}", _patchKeys.Count, number));
            }
        }
        /// <summary>
        /// Builds the detection for Registry entry n from its source type, then attaches the data
        /// from section PathReg n. Returns null when the entry or that section is absent, and
        /// throws for an unknown source type.
        /// </summary>
        private PatchKeyInfo ReadRegistrySearchItem(int n)
        {
            string sourceType = Utility.GetIniValue(FileName, INI_REGISTRY_SECTION, INI_REGISTRY_SOURCETYPE + n);
            if (string.IsNullOrEmpty(sourceType))
            {
                return null; // this search item is not defined
            }

            string pathKey = null;
            string stringName = null;
            string stringValue = null;

            // Registry entries take the key from PathReg n and the value name and expected value
            // from StringName n and StringValue n.
            if (string.Equals(sourceType, "registry", StringComparison.OrdinalIgnoreCase))
            {
                pathKey = Utility.GetIniValue(FileName, INI_REGISTRY_SECTION, INI_REGISTRY_PATHREG + n);
                stringName = Utility.GetIniValue(FileName, INI_REGISTRY_SECTION, INI_REGISTRY_STRINGNAME + n);
                stringValue = Utility.GetIniValue(FileName, INI_REGISTRY_SECTION, INI_REGISTRY_STRINGVALUE + n);

                // SourceType is known to be non-empty here, so this reduces to a missing PathReg
                // n, which is always traced and ends the list.
                if (string.IsNullOrEmpty(sourceType) || string.IsNullOrEmpty(pathKey))
                {
                    if (!string.IsNullOrEmpty(sourceType) || !string.IsNullOrEmpty(pathKey))
                    {
                        TraceError("The [Registry]SourceType{0} section was incomplete, ignoring", n);
                    }

                    return null;
                }
            }
            else if (string.Equals(sourceType, "file", StringComparison.OrdinalIgnoreCase))
            {
                // File entries reuse PathReg n as the file path and read the check kind from
                // "Type"n.
                pathKey = Utility.GetIniValue(FileName, INI_REGISTRY_SECTION, INI_REGISTRY_PATHREG + n);
                stringName = Utility.GetIniValue(FileName, INI_REGISTRY_SECTION, INI_REGISTRY_TYPE + n);
                stringValue = Utility.GetIniValue(FileName, INI_REGISTRY_SECTION, INI_REGISTRY_FILE_STRINGVALUE + n);

                if (string.IsNullOrEmpty(sourceType) || string.IsNullOrEmpty(pathKey))
                {
                    if (!string.IsNullOrEmpty(sourceType) || !string.IsNullOrEmpty(pathKey))
                    {
                        TraceError("The [Registry]SourceType{0} section was incomplete, ignoring", n);
                    }

                    return null;
                }
            }

            IProductSearchItem search;

            IValueLookup<string> fileLookup;

            if (string.Equals(sourceType, "registry", StringComparison.OrdinalIgnoreCase))
            {
                // Both StringName and StringValue are needed for a value comparison; with only one
                // of them, the entry is traced and downgraded to a key-presence check.
                if (!string.IsNullOrEmpty(stringName) && !string.IsNullOrEmpty(stringValue))
                {
                    RegistryLookup rLook = new RegistryLookup(@"HKEY_LOCAL_MACHINE\" + pathKey, stringName);
                    search = new LookupProductDetection(rLook, stringValue);
                }
                else
                {
                    if (!string.IsNullOrEmpty(stringName) || !string.IsNullOrEmpty(stringValue))
                    {
                        TraceError("[Registry]SourceType{0} registry check was not complete, treating it as a registry path presence check", n);
                    }

                    search = new RegistryKeyPresenceProductDetection(Registry.LocalMachine, pathKey);
                }
            }
            else if (string.Equals(sourceType, "file", StringComparison.OrdinalIgnoreCase))
            {
                // Paths without <product> go to the detector unchanged through the FixedValue
                // conversion.
                fileLookup = (FixedValue<string>)pathKey;
                // For product-relative paths, PathCombineLookup resolves against ProductPathLookup
                // each time it is evaluated rather than once at read time.
                if (IsProductRelativePath(pathKey))
                {
                    // Turn <product>\IQTWizard\blah ==> IQTWizard\blah
                    pathKey = GetProductRelativePath(pathKey);

                    // Combine IQTWizard\blah with the product root path to get the full path
                    fileLookup = new PathCombineLookup(this.ProductPathLookup, pathKey);
                }
                

                // "Checksum", ignoring case, compares the file's checksum with TypeValue n; any
                // other kind checks only that the file exists.
                if (string.Equals(stringName, "Checksum", StringComparison.OrdinalIgnoreCase))
                {
                    search = new FileChecksumProductDetection(fileLookup, true, stringValue);                    
                    
                }
                else
                {
                    search = new FilePresenceProductDetection(fileLookup, true);
                }
            }
            else
            {
                // Reached for a non-empty SourceType other than file or registry, since both
                // parsing blocks above were skipped.
                throw CreateFormatException(INI_REGISTRY_SECTION, INI_REGISTRY_SOURCETYPE + n, "must be file or registry");
            }
            // Section PathReg n supplies the key data, and a null result there also ends
            // ReadRegistrySection's loop.
            return ReadPatchKeyInfo(search, n);
        }

        /// <summary>
        /// Reads the single patch key in section "PathReg" + n, e.g. PathReg2, using only the keys
        /// suffixed 1. Returns null if all six are empty, and otherwise demands a complete entry.
        /// </summary>
        private PatchKeyInfo ReadPatchKeyInfo(IProductSearchItem search, int n)
        {
            // find Pathkey1 StringName1 StringValue1 PatchKey1 KeyName1 BitPos1
            string section = INI_PATHREG_SECTION + n;
            string number = Utility.GetIniValue(FileName, section, INI_PATHREG_NUMBER);
            int nKeys = 0;
            string patchKey1 = Utility.GetIniValue(FileName, section, INI_PATHREG_PATHKEY + 1);
            string string1 = Utility.GetIniValue(FileName, section, INI_PATHREG_STRINGNAME + 1);
            string value1 = Utility.GetIniValue(FileName, section, INI_PATHREG_STRINGVALUE + 1);
            string pathregKey1 = Utility.GetIniValue(FileName, section, INI_PATHREG_PATCHKEY + 1);
            string keyName1 = Utility.GetIniValue(FileName, section, INI_PATHREG_KEYNAME + 1);
            string bitPos1 = Utility.GetIniValue(FileName, section, INI_PATHREG_BITPOS + 1);

            int bitPos = 0;

            // An entirely empty section ends the Registry list even though Registry SourceType n
            // was defined.
            if (string.IsNullOrEmpty(patchKey1) && string.IsNullOrEmpty(string1) && string.IsNullOrEmpty(value1) &&
                string.IsNullOrEmpty(pathregKey1) && string.IsNullOrEmpty(keyName1) && string.IsNullOrEmpty(bitPos1))
            {
                return null; // no patchkeys read for this section at all
            }

            // BitPos1 is excluded here; it is validated by parsing below, so an empty BitPos1 also
            // throws.
            if (string.IsNullOrEmpty(patchKey1) || string.IsNullOrEmpty(string1) || string.IsNullOrEmpty(value1) ||
                string.IsNullOrEmpty(pathregKey1) || string.IsNullOrEmpty(keyName1))
            {
                throw CreateFormatException(section, "contains an incomplete patch key entry");
            }

            // Together with the next check, number must be exactly 1.
            if (!int.TryParse(number, out nKeys) || nKeys < 1)
            {
                throw CreateFormatException(section, INI_PATHREG_NUMBER, "was not a positive integer");
            }

            if (nKeys != 1)
            {
                throw CreateFormatException(section, INI_PATHREG_NUMBER, "only one patch key is supported");
            }

            // Only parsing is checked here; the range is applied later, when ApplyPatchesAndAddons
            // sorts positions into patches, add-ons or ignored values.
            if(!int.TryParse(bitPos1, out bitPos))
            {
                throw CreateFormatException(section,INI_PATHREG_BITPOS+n,"Bit position must be a number from 1-99");
            }

            // StringName1 takes the place of the probed value name, so StringName1 plus ".xml"
            // names the patch reference file, and StringValue1 becomes the patch name value
            // recorded in the manifest.
            return new PatchKeyInfo(search, patchKey1, string1, value1, pathregKey1, keyName1,bitPos);
        }

        

        /// <summary>
        /// Example message: "C:\p.ini, section Install, value Type: the field was not a
        /// non-negative integer as expected".
        /// </summary>
        private FormatException CreateFormatException(string sectionName, string valueName, string message)
        {
            const string format = "{0}, section {1}, value {2}: ";
            string description = string.Format(format, FileName, sectionName, valueName);
            return new FormatException(description + message);
        }

        /// <summary>
        /// Variant for errors that concern a whole section rather than one value.
        /// </summary>
        private FormatException CreateFormatException(string sectionName, string message)
        {
            const string format = "{0}, section {1}: ";
            string description = string.Format(format, FileName, sectionName);
            return new FormatException(description + message);
        }     

        /// <summary>
        /// Expands a leading &lt;product&gt; or &lt;windir&gt;. An expanded path is returned only
        /// if the file exists, otherwise null; any other path, including null, is returned
        /// unchanged without an existence check.
        /// </summary>
        private string ExpandPath(string path)
        {
            if (path == null)
                return null;

            // Expand <product> path
            if (IsProductRelativePath(path))
            {
                // Guards against expansion before ReadProductPathSection has run.
                if (ProductPathLookup == null)
                    throw new InvalidOperationException("cannot expand a path before determining the product path");
                // "<product>\sub\a.ini" becomes ProductPath combined with "sub\a.ini"; the leading
                // separator is trimmed so Path.Combine does not treat the rest as rooted.
                path = Path.Combine(ProductPath, TrimLeadingSlashes(path.Substring("<product>".Length)));
                if (!File.Exists(path))
                    return null;
                return path;
            }

            // Expand <windir> path
            if (path.StartsWith("<windir>", StringComparison.OrdinalIgnoreCase))
            {
                // The SystemRoot environment variable supplies the Windows folder.
                string systemRoot = Environment.GetEnvironmentVariable("SystemRoot");
                path = Path.Combine(systemRoot, TrimLeadingSlashes(path.Substring("<windir>".Length)));
                if (!File.Exists(path))
                    return null;
                return path;
            }

            return path;
        }

        /// <summary>
        /// Accepts only "yes" or "no" in any case; anything else, null included, returns false with
        /// value false.
        /// </summary>
        private static bool TryConvertYesNo(string text, out bool value)
        {
            if (string.Equals(text, "yes", StringComparison.OrdinalIgnoreCase))
            {
                value = true;
                return true;
            }

            if (string.Equals(text, "no", StringComparison.OrdinalIgnoreCase))
            {
                value = false;
                return true;
            }
            
            value = false;
            return false;
        }

        private static bool IsProductRelativePath(string path)
        {
            // Leading whitespace is ignored, and the tag matches in any case.
            return path.Trim().StartsWith(@"<product>", StringComparison.InvariantCultureIgnoreCase);
        }

        private static string GetProductRelativePath(string path)
        {
            // Removes every "<product>" in any case, not just a leading one, then trims leading
            // separators: "<product>\IQTWizard\a.txt" becomes "IQTWizard\a.txt".
            return TrimLeadingSlashes(Regex.Replace(path, @"<product>", @"", RegexOptions.IgnoreCase));
        }

        private static string TrimLeadingSlashes(string path)
        {
            // Trims both '\' and '/' from the start only.
            return path.TrimStart(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
        }

        /// <summary>
        /// Returns a <see cref="string"/> that represents the current <see cref="object"/>.
        /// </summary>
        /// <returns>
        /// A <see cref="string"/> that represents the current <see cref="object"/>.
        /// </returns>
        public override string ToString()
        {
            // Set by ReadConfiguration, which rejects an empty name, so this is non-empty for any
            // constructed instance.
            return ProductName;
        }

        #region Tracing

        private static void TraceWarning(string format, params object[] items)
        {
            // All trace events from this class use event id 1000 and differ only in severity.
            TRACE.TraceEvent(TraceEventType.Warning, 1000, format, items);
        }
        private static void TraceError(string format, params object[] items)
        {
            TRACE.TraceEvent(TraceEventType.Error, 1000, format, items);
        }

        private static void TraceVerbose(string format, params object[] items)
        {
            TRACE.TraceEvent(TraceEventType.Verbose, 1000, format, items);
        }

        #endregion

        /// <summary>
        /// Set from [Product] productname during construction.
        /// </summary>
        public string ProductName { get; private set; }
        /// <summary>
        /// Assigned before ReadConfiguration because every INI read and every FormatException
        /// message uses it.
        /// </summary>
        public string FileName { get; private set; }

        /// <summary>
        /// Gets the product's effective root path, if present.
        /// </summary>
        /// <remarks>This may return null if the product is not installed.</remarks>
        public string ProductPath
        {
            // Each access calls the lookup again, so the value reflects the registry or file state
            // at that moment.
            get
            {
                if (ProductPathLookup != null)
                    return ProductPathLookup.GetValue();
                return null;
            }
        }

        /// <summary>
        /// Gets the list of install types found in the installation configuration file.
        /// </summary>
        /// <remarks>Only one type per product is allowed to be installed at a time.</remarks>
        private IEnumerable<ProductSearch> InstallTypes
        {
            // Read-only wrapper, so callers cannot add to or remove from the backing list.
            get { return _installTypes.AsReadOnly(); }
        }

        /// <summary>
        /// Gets the lookup which will return the effective product root installation path.
        /// </summary>
        private IValueLookup<string> ProductPathLookup { get; set; }

        private IEnumerable<PatchKeyInfo> Patches
        {
            get { return _patchKeys.AsReadOnly(); }
        }

        /// <summary>
        /// Defines both the key order of the merged patch set and which positions count as
        /// duplicates.
        /// </summary>
        private class PatchKeyComparer : Comparer<int>
        {
            public override int Compare(int x, int y)
            {
                return Utility.ComparePatchId(x,y);
            }
        }
    }
}

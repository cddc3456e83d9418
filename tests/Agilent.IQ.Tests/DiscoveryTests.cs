/*
 * Tests how installed products are found, and several checks that rely on the installer table.
 * Each test builds what it needs from scratch folders, a registry key under SOFTWARE\IQTests and
 * an MsiTable, which names an ini product table through MSI_PRODUCTS_INI while it lives. The using
 * blocks undo all of it in reverse order. Reference files are XML strings composed with Ref, and
 * legacy products are ini configs that point at the test key. Tests that change the working folder
 * or SystemRoot restore them in finally blocks, and the GAC test deletes the Fusion key there.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Agilent.IQ.Common;
using Agilent.IQ.Common.Lookups;
using Agilent.IQ.QualificationLogic;
using Agilent.IQ.QualificationLogic.Checks;
using Agilent.IQ.QualificationLogic.Results;
using Agilent.IQ.ReferenceFileLoader;
using Xunit;

namespace Agilent.IQ.Tests
{
    public class DiscoveryTests
    {
        /// <summary>
        /// These are made-up product and upgrade codes, used as MsiTable section names and
        /// UpgradeCode values. One test swaps LabUpgrade's C digits for D to get a code that no
        /// table entry carries.
        /// </summary>
        private const string IqtProduct = "{AAAAAAAA-0000-0000-0000-000000000001}";
        private const string LabProduct = "{BBBBBBBB-0000-0000-0000-000000000002}";
        private const string LabUpgrade = "{CCCCCCCC-0000-0000-0000-000000000003}";

        /// <summary>
        /// Builds a legacy ini config in which the product path, the install check, the registry
        /// section and the patch lookup all name the given test key; the second test deletes that
        /// key and expects no manifest. The patch entry reads bit position 2 of a Patches value and
        /// has the display name Legacy Patch 2. No Patches value is written here, yet the first
        /// test still expects that patch on the manifest.
        /// </summary>
        private static string Legacy(TestKey key)
        {
            return "[Product]\nproductname=Legacy Instrument\n" +
                   "[ProductPath]\nSourceType=registry\nSource=" + key.SubKey + "\nValueName=Path\n" +
                   "[Install]\nType=0\nSource=" + key.SubKey + "\n" +
                   "[InstallType]\nRefFile=<product>\\IQTWizard\\Legacy/base.xml\n" +
                   "[Registry]\nnumber=1\nSourceType1=registry\nPathReg1=" + key.SubKey + "\n" +
                   "[PathReg1]\nnumber=1\nPathkey1=" + key.SubKey + "\nStringName1=patch2\nStringValue1=Legacy Patch 2\nPatchKey1=" + key.SubKey +
                   "\nKeyName1=Patches\nBitPos1=2\n";
        }

        /// <summary>
        /// Base reference file for the legacy product: a fixed folder holding legacy.dll, plus a
        /// PATCH_INFO block naming the Patches and Patch values under IQTests\None, a key these
        /// tests never create.
        /// </summary>
        private static string LegacyBase(string folder)
        {
            return Ref.File("<BASE/>", Ref.FixedProduct("Legacy", "1.0"),
                Ref.FixedFolder(folder, Ref.FileEntry("legacy.dll", null, null)) +
                "<PATCH_INFO><PATCHESKEYNAME>HKEY_LOCAL_MACHINE\\SOFTWARE\\IQTests\\None</PATCHESKEYNAME><PATCHESVALUENAME>Patches</PATCHESVALUENAME>" +
                "<PATCHKEYNAME>HKEY_LOCAL_MACHINE\\SOFTWARE\\IQTests\\None</PATCHKEYNAME><PATCHVALUENAME>Patch</PATCHVALUENAME></PATCH_INFO>");
        }

        [Fact]
        public void GetInstalledSuitesFindsLegacyConfigsLooseProductsAndCommonFilesSuites()
        {
            // Saved because the test changes the working folder, which is process-wide, and must
            // restore it in finally even when an assertion throws.
            string workingFolder = Environment.CurrentDirectory;
            using (var install = new TempFolder())
            using (var iqt = new TempFolder())
            using (var common = new TempFolder())
            using (var key = new TestKey())
            using (new MsiTable().Product(IqtProduct, "UpgradeCode=" + MsiTable.IqtUpgradeCode, "State=5", "VersionMajor=3", "VersionMinor=1", "InstallLocation=" + iqt.Path))
            {
                // The legacy config reads its product path from the test key's Path value, so this
                // points it at the install folder that holds IQConfigFiles and Legacy.
                using (var path = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(key.SubKey, true)) path.SetValue("Path", install.Path);
                install.Write("IQConfigFiles/legacy.ini", Legacy(key));
                install.Write("Legacy/base.xml", LegacyBase(install.Path));
                // A mandatory patch with Id 2 that lists patched.dll in the same folder as the
                // base. The assertions expect it to be merged, so the one manifest lists both
                // legacy.dll and patched.dll.
                install.Write("Legacy/patch2.xml", Ref.File("<PATCH Type=\"mandatorypatch\" Id=\"2\" Descriptor=\"P2\"/>", Ref.FixedProduct("Legacy", "1.0"),
                    Ref.FixedFolder(install.Path, Ref.FileEntry("patched.dll", null, null))));
                iqt.Write("IQProducts/Loose/base.xml", Ref.File("<BASE/>", Ref.FixedProduct("Loose Product", "2.0"), Ref.FixedFolder(iqt.Path)));
                // suite.xml marks Bench as a suite. Each of its subfolders with a base.xml, Pump
                // and Detector, then becomes one manifest of that suite rather than a product of
                // its own.
                common.Write("Agilent Technologies/IQProducts/Bench/suite.xml", "<SUITE/>");
                common.Write("Agilent Technologies/IQProducts/Bench/Pump/base.xml", Ref.File("<BASE/>", Ref.FixedProduct("Pump", "1.2"), Ref.FixedFolder(common.Path)));
                common.Write("Agilent Technologies/IQProducts/Bench/Detector/base.xml", Ref.File("<BASE/>", Ref.FixedProduct("Detector", "1.3"), Ref.FixedFolder(common.Path)));
                try
                {
                    // CommonProgramFiles is empty under Mono, so that folder is found from the working folder.
                    Environment.CurrentDirectory = common.Path;
                    var suites = ProductLoader.GetInstalledSuites(install.Path);

                    // The expected order is legacy configs first, then loose products under the
                    // IQT install folder, then suites found under common files.
                    Assert.Equal(new[] { "Legacy Instrument", "Loose Product", "Bench" }, suites.Select(s => s.Name));
                    var legacy = suites[0].Manifests.Single();
                    Assert.Equal(new[] { "legacy.dll", "patched.dll" }, legacy.FileDestinations.SelectMany(d => d.Files).Select(f => f.RelativePath).OrderBy(n => n));
                    Assert.Equal("Legacy Patch 2", legacy.Patches.Single().Name);
                    var config = new LegacyProductConfiguration(Path.Combine(install.Path, "IQConfigFiles/legacy.ini"));
                    // The first result is thrown away. The assertion on the second call checks
                    // that asking again still gives a single patch, not a duplicate.
                    config.GetManifest(install.Path);
                    Assert.Equal("Legacy Patch 2", config.GetManifest(install.Path).Patches.Single().Name);
                    // suites[2] is Bench. Its manifest names come from the PRODUCTINFO of Pump and
                    // Detector and are compared sorted, since the order within the suite is not
                    // asserted.
                    Assert.Equal(new[] { "Detector", "Pump" }, suites[2].Manifests.Select(m => m.ProductNameLookup.GetValue()).OrderBy(n => n));
                }
                finally
                {
                    Environment.CurrentDirectory = workingFolder;
                }
            }
        }

        [Fact]
        public void LegacyConfigWhoseInstallTypeIsNotDetectedGivesNoManifest()
        {
            using (var install = new TempFolder())
            using (var key = new TestKey())
            {
                string ini = install.Write("IQConfigFiles/legacy.ini", Legacy(key));
                install.Write("Legacy/base.xml", LegacyBase(install.Path));
                using (var path = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(key.SubKey, true)) path.SetValue("Path", install.Path);
                // The config is built while the key and its Path value still exist, and the key
                // tree is deleted only afterwards. The expected null therefore shows that an
                // undetected install type is reported by GetManifest, not by the constructor.
                var config = new LegacyProductConfiguration(ini);
                Microsoft.Win32.Registry.LocalMachine.DeleteSubKeyTree(key.SubKey);

                Assert.Null(config.GetManifest(install.Path));
            }
        }

        [Fact]
        public void ProductInfoComesFromTheInstallerOrAnIniFile()
        {
            using (var target = new TempFolder())
            using (var products = new TempFolder())
            using (new MsiTable().Product(LabProduct, "ProductName=Lab Analyzer", "ProductVersion=4.2.1", "InstallLocation=" + target.Path))
            {
                // Name, version and target folder come from the installer table entry for
                // LabProduct (ProductName, ProductVersion, InstallLocation). Both folders begin
                // with the <TARGETDIR> placeholder, escaped for XML. The first resolves to target
                // itself and the second to target joined with sub\bin.
                products.Write("FromMsi/base.xml", Ref.File("<BASE/>",
                    "<PRODUCTINFO SOURCE=\"installer\"><PRODUCTNAMEVALUENAME>ProductName</PRODUCTNAMEVALUENAME><VERSIONVALUENAME>ProductVersion</VERSIONVALUENAME>" +
                    "<TARGETDIRSECTIONNAME>installer</TARGETDIRSECTIONNAME><TARGETDIRVALUENAME>InstallLocation</TARGETDIRVALUENAME><INSTALLTYPE>Full</INSTALLTYPE>" +
                    "<PRODUCTGUID>" + LabProduct + "</PRODUCTGUID></PRODUCTINFO>",
                    "<VERIFYINFO FixedInstallFolder=\"true\"><INSTALLDIRNAME>&lt;TARGETDIR&gt;</INSTALLDIRNAME></VERIFYINFO>" +
                    "<VERIFYINFO FixedInstallFolder=\"true\"><INSTALLDIRNAME>&lt;TARGETDIR&gt;\\sub\\bin</INSTALLDIRNAME></VERIFYINFO>"));
                string ini = target.Write("lab.ini", "[Info]\nName=Ini Analyzer\nVersion=5.0\nDir=" + target.Path + "/bin\n");
                // Here every value comes from sections of the ini written above.
                // DeleteEndCharLength=4 cuts four characters off the end of Dir, so target/bin
                // loses /bin and the destination is target itself, as the last assertion expects.
                products.Write("FromIni/base.xml", Ref.File("<BASE/>",
                    "<PRODUCTINFO SOURCE=\"ini\"><CONFIGSOURCEPATH>" + ini + "</CONFIGSOURCEPATH><PRODUCTNAMESECTIONNAME>Info</PRODUCTNAMESECTIONNAME>" +
                    "<PRODUCTNAMEVALUENAME>Name</PRODUCTNAMEVALUENAME><VERSIONSECTIONNAME>Info</VERSIONSECTIONNAME><VERSIONVALUENAME>Version</VERSIONVALUENAME>" +
                    "<TARGETDIRSECTIONNAME>Info</TARGETDIRSECTIONNAME><TARGETDIRVALUENAME>Dir</TARGETDIRVALUENAME><INSTALLTYPE>Full</INSTALLTYPE></PRODUCTINFO>",
                    "<VERIFYINFO configsource=\"ini\"><CONFIGSOURCEPATH>" + ini + "</CONFIGSOURCEPATH><INSTALLDIRSECTIONNAME>Info</INSTALLDIRSECTIONNAME>" +
                    "<INSTALLDIRVALUENAME DeleteEndCharLength=\"4\">Dir</INSTALLDIRVALUENAME></VERIFYINFO>"));

                var fromMsi = new LooseRefFileLoader(Path.Combine(products.Path, "FromMsi")).GetManifest();
                var fromIni = new LooseRefFileLoader(Path.Combine(products.Path, "FromIni")).GetManifest();

                Assert.Equal("Lab Analyzer 4.2.1", fromMsi.ProductNameLookup.GetValue() + " " + fromMsi.VersionLookup.GetValue());
                Assert.Equal(new[] { target.Path, Path.Combine(target.Path, @"sub\bin") }, fromMsi.FileDestinations.Select(d => d.Lookup.GetValue()));
                Assert.Equal("Ini Analyzer 5.0", fromIni.ProductNameLookup.GetValue() + " " + fromIni.VersionLookup.GetValue());
                Assert.Equal(target.Path, fromIni.FileDestinations.Single().Lookup.GetValue());
            }
        }

        [Fact]
        public void UpgradeCodeCheckPassesForAnInstalledProductAndVersion()
        {
            using (new MsiTable().Product(LabProduct, "UpgradeCode=" + LabUpgrade, "State=5", "ProductVersion=2.1.5"))
            {
                // Checked by product code alone, the State=5 entry passes.
                Assert.Equal(QualificationStatus.Pass, new UpgradeCodeCheck("Lab", LabProduct).Qualify(Run.Status).Status);
                // Judging from these cases, the three numbers are the major, minor and build of a
                // lowest accepted version, and the flag asks for an exact match. The installed
                // 2.1.5 meets 2.1.0 and matches an exact 2.1.5.
                Assert.Equal(QualificationStatus.Pass, new UpgradeCodeCheck("Lab", LabUpgrade, 2, 1, 0, false).Qualify(Run.Status).Status);
                Assert.Equal(QualificationStatus.Pass, new UpgradeCodeCheck("Lab", LabUpgrade, 2, 1, 5, true).Qualify(Run.Status).Status);
            }
        }

        [Fact]
        public void UpgradeCodeCheckFailsWhenNotInstalledTooLowOrNotExact()
        {
            using (var table = new MsiTable().Product(LabProduct, "UpgradeCode=" + LabUpgrade, "State=5", "ProductVersion=2.1.5"))
            {
                // 2.2.0 is above the installed 2.1.5, so the product is found but its version is
                // too low.
                var tooLow = new UpgradeCodeCheck("Lab", LabUpgrade, 2, 2, 0, false).Qualify(Run.Status);
                Assert.Equal(QualificationStatus.Fail, tooLow.Status);
                Assert.Equal("A product was installed for this upgrade code but the version was too low", tooLow.Explanation);
                // An exact 2.1.4 fails against the installed 2.1.5, even though 2.1.4 as a minimum
                // would be met.
                Assert.Equal(QualificationStatus.Fail, new UpgradeCodeCheck("Lab", LabUpgrade, 2, 1, 4, true).Qualify(Run.Status).Status);
                // Turning every C into D gives an upgrade code that no entry has, so the
                // explanation is the not-installed one.
                Assert.Equal("The product is not installed on this machine", new UpgradeCodeCheck("Lab", LabUpgrade.Replace('C', 'D'), 1, 0, 0, false).Qualify(Run.Status).Explanation);

                // Adds a second entry under the same upgrade code with State=2 and version 9.0.0.
                // Both following checks fail, so an entry in that state counts neither for its own
                // product code nor as a higher version for the upgrade code.
                table.Product(IqtProduct, "UpgradeCode=" + LabUpgrade, "State=2", "ProductVersion=9.0.0");
                Assert.Equal(QualificationStatus.Fail, new UpgradeCodeCheck("Lab", IqtProduct).Qualify(Run.Status).Status);
                Assert.Equal(QualificationStatus.Fail, new UpgradeCodeCheck("Lab", LabUpgrade, 3, 0, 0, false).Qualify(Run.Status).Status);
            }
        }

        [Fact]
        public void QualifiedFeatureChecksOnlyFeaturesOwnedByTheProduct()
        {
            using (var folder = new TempFolder())
            using (new MsiTable().Product(LabProduct, "Features=Core, Drivers"))
            {
                var manifest = new QualificationManifest(new FixedValue<string>("Lab"), new FixedValue<string>("1.0"), null, new FixedValue<string>("Full")) { MsiProductCode = LabProduct, RefFileName = "base.xml", BaseProductFolder = folder.Path };
                // Both features require absent.dll in the scratch folder, and that file is never
                // written.
                foreach (var id in new[] { "Drivers", "Extras" })
                {
                    var feature = new QualifiedFeature(id);
                    var destination = new QualifiedDestination(folder.Path, QualifiedDestinationType.PRODUCT);
                    destination.AddQualifiedFile(new QualifiedFile("absent.dll"));
                    feature.AddDestination(destination);
                    manifest.AddFeature(feature);
                }

                var features = manifest.Qualify(Run.Status, Run.Worker(), Run.Args()).Features;
                // Drivers belongs to the product, so its missing file makes it fail.
                Assert.Equal(QualificationStatus.Fail, features.Single(f => f.Name == "Drivers").Status);
                var notOwned = features.Single(f => f.Name == "Extras");
                // Extras is not among the product's features, so it passes with no destinations
                // checked; a feature the product does not own is skipped, not failed.
                Assert.Equal(QualificationStatus.Pass, notOwned.Status);
                Assert.Empty(notOwned.Destinations);
            }
        }

        [Fact]
        public void GacFileCheckLooksUnderTheCacheLocationElseUnderSystemRoot()
        {
            // Saved so the finally block can put the variable back. If it was unset this is null,
            // and SetEnvironmentVariable with null removes the variable again.
            string systemRoot = Environment.GetEnvironmentVariable("SystemRoot");
            using (var cache = new TempFolder())
            using (var windows = new TempFolder())
            {
                cache.Write("GAC_MSIL/Lab/1.0/Lab.dll", "x");
                // Old.dll exists only under SystemRoot's Microsoft.NET\assembly tree, and Lab.dll
                // only under the cache folder.
                windows.Write("Microsoft.NET/assembly/GAC_MSIL/Old/1.0/Old.dll", "x");
                try
                {
                    Environment.SetEnvironmentVariable("SystemRoot", windows.Path);
                    // Before CacheLocation is written, the file is looked up under SystemRoot and
                    // found.
                    Assert.Equal(QualificationStatus.Pass, new GacFileCheck("GAC_MSIL/Old/1.0/Old.dll").Qualify(Run.Status, Run.Worker(), Run.Args()).Status);

                    Microsoft.Win32.Registry.SetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\Fusion", "CacheLocation", cache.Path);
                    var check = (GacFileResult)new GacFileCheck("GAC_MSIL/Lab/1.0/Lab.dll").Qualify(Run.Status, Run.Worker(), Run.Args());
                    Assert.Equal(QualificationStatus.Pass, check.Status);
                    // Once CacheLocation is set, Old.dll under SystemRoot is no longer found, so
                    // for this check the cache replaces SystemRoot rather than adding to it.
                    Assert.Equal(QualificationStatus.Fail, new GacFileCheck("GAC_MSIL/Old/1.0/Old.dll").Qualify(Run.Status, Run.Worker(), Run.Args()).Status);
                    windows.Write("Microsoft.NET/assembly/GAC_MSIL/Lab/v4.0_1.0.0.0__0123456789abcdef/Lab.dll", "x");
                    Assert.True(Utility.IsInGac("GAC_MSIL", "Lab.dll", "1.0.0.0", "", "0123456789abcdef"));
                }
                finally
                {
                    Environment.SetEnvironmentVariable("SystemRoot", systemRoot);
                    Microsoft.Win32.Registry.LocalMachine.DeleteSubKeyTree(@"SOFTWARE\Microsoft\Fusion", false);
                }
            }
        }

        [Fact]
        public void DetectedSoftwareSplitsPatchesFromAddOnsById()
        {
            using (var install = new TempFolder())
            using (var iqt = new TempFolder())
            using (new MsiTable().Product(IqtProduct, "UpgradeCode=" + MsiTable.IqtUpgradeCode, "State=5", "VersionMajor=3", "VersionMinor=1", "InstallLocation=" + iqt.Path))
            {
                iqt.Write("IQProducts/Loose/base.xml", Ref.File("<BASE/>", Ref.FixedProduct("Loose Product", "2.0"), Ref.FixedFolder(iqt.Path)));
                // A mandatory patch with Id 3 and an empty body, expected under Patches.
                iqt.Write("IQProducts/Loose/p.xml", Ref.File("<PATCH Type=\"mandatorypatch\" Id=\"3\" Descriptor=\"Fix 3\"/>", Ref.FixedProduct("x", "x"), ""));
                // Type addon with Id 10001, expected under AddOns.
                iqt.Write("IQProducts/Loose/a.xml", Ref.File("<PATCH Type=\"addon\" Id=\"10001\" Descriptor=\"Module\"/>", Ref.FixedProduct("x", "x"), ""));

                // The install folder holds no configs, so Single expects the loose product alone.
                var product = ProductLoader.GetSfvDetecedSoftwares(install.Path).DetectedSoftwares.Single();

                // Identifier is the product name and the version joined by a space.
                Assert.Equal("Loose Product 2.0", product.Identifier);
                Assert.Equal("Fix 3", product.Patches.Single().Name);
                Assert.Equal("Module", product.AddOns.Single().Name);
            }
        }
    }
}

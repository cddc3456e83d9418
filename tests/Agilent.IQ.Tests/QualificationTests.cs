/*
 * Tests reference-file loading and the file and registry checks behind qualification, along with
 * the checksum and patch-id helpers. The file tests write a base file, patches and add-ons into a
 * scratch product folder that names a second scratch folder as the install folder, then load it
 * with LooseRefFileLoader. The registry tests use a fresh GUID-named key under SOFTWARE\IQTests,
 * which is deleted in finally whether or not it was created.
 */
using System;
using System.IO;
using System.Linq;
using Agilent.IQ.Common;
using Agilent.IQ.Common.Lookups;
using Agilent.IQ.QualificationLogic;
using Agilent.IQ.QualificationLogic.Results;
using Agilent.IQ.ReferenceFileLoader;
using Microsoft.Win32;
using Xunit;

namespace Agilent.IQ.Tests
{
    public class QualificationTests
    {
        [Fact]
        public void LooseRefFileLoaderMergesPatchAndAddOnByIdIntoTheBaseManifest()
        {
            using (var install = new TempFolder())
            using (var product = new TempFolder())
            {
                // The base lists a.dll with checksum 0001. patch1 (Id 1) gives a.dll checksum 0002
                // and adds b.dll, while patch1b and patch1c reuse Id 1 with no files. The add-on
                // (Id 41) adds c.dll. All of them name the same install folder, and one
                // destination is expected.
                product.Write("base.xml", Ref.File("<BASE/>", Ref.FixedProduct("Lab Suite", "2.1"),
                    Ref.FixedFolder(install.Path, Ref.FileEntry("a.dll", null, "0001"))));
                product.Write("patch1.xml", Ref.File("<PATCH Type=\"mandatorypatch\" Id=\"1\" Descriptor=\"Patch One\"/>", Ref.FixedProduct("Lab Suite", "2.1"),
                    Ref.FixedFolder(install.Path, Ref.FileEntry("a.dll", null, "0002"), Ref.FileEntry("b.dll", null, "0003"))));
                product.Write("patch1b.xml", Ref.File("<PATCH Type=\"mandatorypatch\" Id=\"1\" Descriptor=\"Patch Copy\"/>", Ref.FixedProduct("Lab Suite", "2.1"), ""));
                product.Write("patch1c.xml", Ref.File("<PATCH Type=\"mandatorypatch\" Id=\"1\" Descriptor=\"Patch Copy\"/>", Ref.FixedProduct("Lab Suite", "2.1"), ""));
                product.Write("addon.xml", Ref.File("<PATCH Type=\"addon\" Id=\"41\" Descriptor=\"Extra Module\"/>", Ref.FixedProduct("Lab Suite", "2.1"),
                    Ref.FixedFolder(install.Path, Ref.FileEntry("c.dll", null, "0004"))));

                var manifest = new LooseRefFileLoader(product.Path).GetManifest();

                Assert.Equal("Lab Suite", manifest.ProductNameLookup.GetValue());
                Assert.Equal("base.xml", manifest.RefFileName);
                var destination = Assert.Single(manifest.FileDestinations);
                Assert.Equal(QualifiedDestinationType.PRODUCT, destination.DestinationType);
                Assert.Equal(new[] { "a.dll", "b.dll", "c.dll" }, destination.Files.Select(f => f.RelativePath).OrderBy(n => n));
                // a.dll carries a single check that expects 2, so the patch's entry replaced the
                // base entry instead of adding a second check.
                var checkOnA = (FileValueLookupCheck<ushort>)destination.Files.Single(f => f.RelativePath == "a.dll").FileChecks.Single();
                Assert.Equal((ushort)2, checkOnA.Expected);
                // Three files claim Id 1, yet the Ids come out as 41, 1, 2, 3. Repeated ids
                // therefore move to the following numbers rather than being dropped. Which file
                // gets which id is not asserted, hence the sorted names. The add-on is listed
                // first.
                Assert.Equal(new[] { 41, 1, 2, 3 }, manifest.Patches.Select(p => p.PatchId));
                Assert.Equal(new[] { "Extra Module", "Patch Copy", "Patch Copy", "Patch One" }, manifest.Patches.Select(p => p.Name).OrderBy(n => n));
            }
        }

        [Fact]
        public void QualifiedSuiteReportsMissingFilesAndChecksumAndVersionMismatches()
        {
            using (var install = new TempFolder())
            using (var product = new TempFolder())
            {
                string good = install.Write("good.txt", "contents");
                install.Write("changed.txt", "other contents");
                string assembly = Path.Combine(install.Path, "lib.dll");
                File.Copy(typeof(Utility).Assembly.Location, assembly);
                // missing.txt is never written, and changed.txt is expected not to match 1234, so
                // each fails with its own reason.
                product.Write("base.xml", Ref.File("<BASE/>", Ref.FixedProduct("Lab Suite", "2.1"), Ref.FixedFolder(install.Path,
                    Ref.FileEntry("good.txt", null, Ref.Checksum(good)),
                    Ref.FileEntry("missing.txt", null, "1234"),
                    Ref.FileEntry("changed.txt", null, "1234"),
                    Ref.FileEntry("lib.dll", "9.9.9.9", Ref.Checksum(assembly)))));
                var suite = new QualifiedSuite(new LooseRefFileLoader(product.Path).GetManifest());

                var result = suite.Qualify(Run.Status, Run.Worker(), Run.Args());

                Assert.Equal(QualificationStatus.Fail, result.Status);
                var files = result.Products.Single().Destinations.Single().FileResults.ToDictionary(f => Path.GetFileName(f.FullPath));
                Assert.Equal(QualificationStatus.Pass, files["good.txt"].Status);
                Assert.Null(files["good.txt"].Reason);
                Assert.False(files["missing.txt"].Exists);
                Assert.Equal("FileMissing", files["missing.txt"].Reason);
                Assert.Equal(QualificationStatus.Fail, files["changed.txt"].Status);
                Assert.Equal("ChecksumMismatch", files["changed.txt"].Reason);
                Assert.Equal("VersionMismatch", files["lib.dll"].Reason);
                Assert.Equal("9.9.9.9", files["lib.dll"].ExpectedVersion);
                Assert.Equal("1.0.0.0", files["lib.dll"].ActualVersion);
            }
        }

        [Fact]
        public void RegistryCheckFindsMissingKeysAndDifferingValues()
        {
            string subKey = @"SOFTWARE\IQTests\" + Guid.NewGuid().ToString("N");
            string keyName = @"HKEY_LOCAL_MACHINE\" + subKey;
            try
            {
                // The key does not exist yet.
                var missing = new RegistryCheck(keyName, "Path", "x").Qualify(Run.Status, Run.Worker(), Run.Args());
                Assert.Equal(QualificationStatus.Fail, missing.Status);
                Assert.Equal("The specified registry key could not be found", missing.Explanation);

                using (var key = Registry.LocalMachine.CreateSubKey(subKey)) key.SetValue("Path", @"C:\Lab");

                var differs = new RegistryCheck(keyName, "Path", @"C:\Other").Qualify(Run.Status, Run.Worker(), Run.Args());
                Assert.Equal(QualificationStatus.Fail, differs.Status);
                // ValueData holds the value actually found, not the expected one.
                Assert.Equal(@"C:\Lab", differs.ValueData);
                Assert.Equal("The expected registry value did not match the actual value", differs.Explanation);

                var matches = new RegistryCheck(keyName, "Path", @"C:\Lab").Qualify(Run.Status, Run.Worker(), Run.Args());
                Assert.Equal(QualificationStatus.Pass, matches.Status);
                // KeyPath joins the key name and the value name with a backslash.
                Assert.Equal(keyName + @"\Path", matches.KeyPath);
                // The short hive name HKLM is accepted, and with no expected value given, the
                // check passes on the existing value.
                Assert.Equal(QualificationStatus.Pass, new RegistryCheck(@"HKLM\" + subKey, "Path").Qualify(Run.Status, Run.Worker(), Run.Args()).Status);
            }
            finally
            {
                Registry.LocalMachine.DeleteSubKeyTree(subKey, false);
            }
        }

        [Fact]
        public void RegistryLookupReadsShortHiveNamesTheCurrentUserAndDefaultValues()
        {
            string subKey = @"SOFTWARE\IQTests\" + Guid.NewGuid().ToString("N");
            try
            {
                // An empty value name sets the key's default value, which a lookup given only the
                // key reads back.
                using (var key = Registry.CurrentUser.CreateSubKey(subKey)) key.SetValue("", "User Default");
                using (var key = Registry.LocalMachine.CreateSubKey(subKey)) key.SetValue("Path", @"C:\Lab\IQmpi");

                Assert.Equal("User Default", new RegistryLookup(@"HKCU\" + subKey).GetValue());
                // The 6 strips six characters from the end: C:\Lab\IQmpi has 12, and losing \IQmpi
                // leaves C:\Lab.
                Assert.Equal(@"C:\Lab", new RegistryLookup(@"HKLM\" + subKey, "Path", 6).GetValue());
            }
            finally
            {
                Registry.CurrentUser.DeleteSubKeyTree(subKey, false);
                Registry.LocalMachine.DeleteSubKeyTree(subKey, false);
            }
        }

        [Fact]
        public void OldChecksumIsTheReflectedCrc16()
        {
            using (var stream = new MemoryStream(System.Text.Encoding.ASCII.GetBytes("123456789")))
                Assert.Equal(0xBB3D, Utility.CalcOldChecksum(stream));
            Assert.Equal(0, Utility.CalcOldChecksum(new MemoryStream()));
        }

        [Fact]
        public void ComparePatchIdRanksAddOnRangeBelowPatchesInReverseOrder()
        {
            // Read as a sort order, 60 comes before 50, 50 before 5, and 40 before 1001. The exact
            // results -1 and 1 are asserted only for the pair 50 and 5.
            Assert.True(Utility.ComparePatchId(50, 60) > 0);
            Assert.Equal(-1, Utility.ComparePatchId(50, 5));
            Assert.Equal(1, Utility.ComparePatchId(5, 50));
            Assert.True(Utility.ComparePatchId(40, 1001) < 0);
            // Id 101 as the first argument is rejected with ArgumentOutOfRangeException.
            Assert.Throws<ArgumentOutOfRangeException>(() => Utility.ComparePatchId(101, 1));
        }
    }
}

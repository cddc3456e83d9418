/*
 * Tests command-line option parsing and end-to-end runs of the built utility and invoker
 * executables under mono. Install copies out/bin into a scratch folder and registers it in an MSI
 * table entry; each test disposes that table with a using block. Start launches an executable
 * through mono with redirected output. RunToEnd drains both streams and requires a timely exit
 * with code 0 and an empty error stream. The utility tests cover copying, removing, add-on merging
 * into a higher installed version and wrong input; the last test runs the invoker silently.
 */
using System.Diagnostics;
using System.IO;
using System.Linq;
using Agilent.IQ.UserInterface;
using Xunit;

namespace Agilent.IQ.Tests
{
    public class ToolTests
    {
        [Fact]
        public void QuietAndSilentSwitchesLeaveOnlyTheHtmlReportUnlessOthersAreNamed()
        {
            // The single -qt switch turns on both Silent and Quiet, with the HTML report as the
            // only output.
            var quiet = new CommandLineOptions(new[] { "-qt" });
            Assert.True(quiet.Silent && quiet.Quiet && quiet.HtmlReport);
            Assert.False(quiet.PdfReport || quiet.XmlReport || quiet.OpenReportsAfter);

            // Naming -pdf adds the PDF report; the HTML report stays on beside it.
            var silent = new CommandLineOptions(new[] { "-silent", "-pdf", "-ok", "-single" });
            Assert.True(silent.Silent && silent.HtmlReport && silent.PdfReport && silent.ShowOkFiles && silent.SingleReport);
            Assert.False(silent.Quiet || silent.XmlReport);
        }

        [Fact]
        public void ProductSwitchSplitsNamesOnCommasAndSemicolons()
        {
            // The quoted value is split on commas and semicolons, the empty item between ";;" is
            // dropped and spaces are trimmed; the long form takes its value whole, and names from
            // both switches accumulate in order.
            var options = new CommandLineOptions(new[] { "-p:\"Lab, Pump;;Detector\"", "--product=Single Name" });

            Assert.Equal(new[] { "Lab", "Pump", "Detector", "Single Name" }, options.Products);
        }

        private static Process Start(string exe, string arguments)
        {
            // Only the executable path is quoted; the arguments are passed through as given, so
            // callers quote their own values.
            var start = new ProcessStartInfo("mono", "\"" + exe + "\" " + arguments)
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
            };
            return Process.Start(start);
        }

        /// <summary>A scratch install folder with a copy of out/bin, named by the MSI table as the tool's InstallLocation.</summary>
        private static MsiTable Install(TempFolder install)
        {
            // The build output is located five directories above the test assembly.
            string outBin = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(typeof(ToolTests).Assembly.Location), "../../../../../out/bin"));
            Directory.CreateDirectory(Path.Combine(install.Path, "bin"));
            // File.Copy is called without overwrite, which relies on the new bin folder being
            // empty.
            foreach (var file in Directory.GetFiles(outBin)) File.Copy(file, Path.Combine(install.Path, "bin", Path.GetFileName(file)));
            return new MsiTable().Product("{AAAAAAAA-0000-0000-0000-000000000001}", "UpgradeCode=" + MsiTable.IqtUpgradeCode, "State=5",
                "VersionMajor=3", "VersionMinor=1", "InstallLocation=" + install.Path);
        }

        private static void RunToEnd(Process process)
        {
            using (process)
            {
                // Standard error is read asynchronously while standard output is read to the end,
                // so neither pipe can fill and block the child process.
                var error = process.StandardError.ReadToEndAsync();
                process.StandardOutput.ReadToEnd();
                // The limit is 120000 ms, two minutes.
                Assert.True(process.WaitForExit(120000));
                Assert.Equal(0, process.ExitCode);
                // Mono's Windows Forms prints this line from its X11 keyboard setup on some runs; it is not the program's.
                Assert.Equal("", error.Result.Replace("Could not set X locale modifiers\n", ""));
            }
        }

        [Fact]
        public void UtilityCopiesReferenceFilesRunsTheQuietToolAndRemovesTheProduct()
        {
            using (var install = new TempFolder())
            using (var source = new TempFolder())
            using (Install(install))
            {
                // The reference names a file that doesn't exist, so the quiet run produces a
                // failing report, yet RunToEnd still expects exit code 0.
                string refFile = source.Write("lab.xml", Ref.File("<BASE/>", Ref.FixedProduct("Lab Bench", "1.0"), Ref.FixedFolder(source.Path, Ref.FileEntry("absent.txt", null, "1"))));
                string utility = Path.Combine(install.Path, "bin", "Agilent.Utils.IQTUtility.exe");

                // The utility's name is the folder under IQProducts, not the product's name.
                RunToEnd(Start(utility, "cx -p:Lab -f:" + refFile + " -qt"));

                Assert.True(File.Exists(Path.Combine(install.Path, "IQProducts", "Lab", "lab.xml")));
                // Single proves -qt wrote exactly one report; it is named after the product in the
                // reference file plus an 8-digit date and a 6-digit time.
                Assert.Matches(@"^Lab Bench_\d{8}_\d{6}\.html$", Path.GetFileName(Directory.GetFiles(Path.Combine(install.Path, "IQReports")).Single()));

                // rm without -f removes the whole product folder.
                RunToEnd(Start(utility, "rm -p:Lab"));
                Assert.False(Directory.Exists(Path.Combine(install.Path, "IQProducts", "Lab")));
            }
        }

        [Fact]
        public void UtilityCopySkipsMissingFilesAndRemoveDropsTheFolderOnceEmpty()
        {
            using (var install = new TempFolder())
            using (var source = new TempFolder())
            using (Install(install))
            {
                string a = source.Write("a.xml", "<PRODUCT/>"), b = source.Write("b.xml", "<PRODUCT/>");
                string utility = Path.Combine(install.Path, "bin", "Agilent.Utils.IQTUtility.exe");
                string product = Path.Combine(install.Path, "IQProducts", "Lab");

                // The list mixes a plain path, a file that doesn't exist and a quoted path; the
                // missing one is skipped without failing the run.
                RunToEnd(Start(utility, "cp -p:Lab -f:" + a + "," + Path.Combine(source.Path, "none.xml") + ",\"" + b + "\""));
                // GetFiles returns no fixed order, so the names are sorted before comparing.
                Assert.Equal(new[] { "a.xml", "b.xml" }, Directory.GetFiles(product).Select(Path.GetFileName).OrderBy(n => n));

                RunToEnd(Start(utility, "rm -p:Lab -f:a.xml"));
                Assert.Equal(new[] { "b.xml" }, Directory.GetFiles(product).Select(Path.GetFileName));

                // Removing the last file also removes the now-empty product folder.
                RunToEnd(Start(utility, "rm -p:Lab -f:b.xml"));
                Assert.False(Directory.Exists(product));

                // A copy whose only file is missing doesn't create the product folder.
                RunToEnd(Start(utility, "cp -p:Lab -f:" + Path.Combine(source.Path, "none.xml")));
                Assert.False(Directory.Exists(product));
            }
        }

        [Fact]
        public void UtilityMergesAddOnsIntoTheHighestInstalledVersionAndUsesTheToolBesideIt()
        {
            // The second entry has minor version 12 against the first's 1, so it is the highest
            // installed version.
            using (var install = new TempFolder())
            using (var installed = new TempFolder())
            using (var source = new TempFolder())
            using (Install(install).Product("{AAAAAAAA-0000-0000-0000-000000000002}", "UpgradeCode=" + MsiTable.IqtUpgradeCode, "State=5",
                "VersionMajor=3", "VersionMinor=12", "InstallLocation=" + installed.Path))
            {
                install.Write("AddOns/Extra/extra.xml", "extra");
                string utility = Path.Combine(install.Path, "bin", "Agilent.Utils.IQTUtility.exe");

                RunToEnd(Start(utility, "cp -p:Lab -f:" + source.Write("a.xml", "<PRODUCT/>")));

                // The running install's add-on is copied into the higher-versioned install.
                Assert.Equal("extra", File.ReadAllText(Path.Combine(installed.Path, "AddOns", "Extra", "extra.xml")));
                Assert.True(File.Exists(Path.Combine(install.Path, "IQProducts", "Lab", "a.xml")));
                // The reference file stays in the running install; nothing is created under the
                // other install's IQProducts.
                Assert.False(Directory.Exists(Path.Combine(installed.Path, "IQProducts")));
            }
        }

        [Fact]
        public void UtilityLeavesTheInstallFolderAsItWasOnWrongInput()
        {
            using (var install = new TempFolder())
            using (var source = new TempFolder())
            using (Install(install))
            {
                // A file of the install's own under AddOns, checked at the end to confirm it
                // survives.
                install.Write("AddOns/own.txt", "own");
                string a = source.Write("a.xml", "<PRODUCT/>");
                string utility = Path.Combine(install.Path, "bin", "Agilent.Utils.IQTUtility.exe");
                // Sorted so the before and after listings compare element by element.
                var before = Directory.GetFileSystemEntries(install.Path, "*", SearchOption.AllDirectories).OrderBy(n => n).ToArray();

                // An unknown operation, a missing argument, a name outside IQProducts. Mono splits the
                // argument string as a shell does, so the single quotes keep the backslash.
                foreach (var arguments in new[] { "mv -p:Lab -f:" + a, "cp -f:" + a, "rm '-p:..\\bin'" })
                {
                    // Each wrong input still exits with code 0, so the check is that the folder
                    // tree is unchanged, not the exit code.
                    RunToEnd(Start(utility, arguments));
                    Assert.Equal(before, Directory.GetFileSystemEntries(install.Path, "*", SearchOption.AllDirectories).OrderBy(n => n).ToArray());
                }

                Assert.Equal("own", File.ReadAllText(Path.Combine(install.Path, "AddOns", "own.txt")));
            }
        }

        [Fact]
        public void SilentRunVerifiesTheNamedProductWritesItsReportsAndExits()
        {
            using (var install = new TempFolder())
            using (var app = new TempFolder())
            using (Install(install))
            {
                string good = app.Write("good.txt", "contents");
                install.Write("IQProducts/Bench/base.xml", Ref.File("<BASE/>", Ref.FixedProduct("Bench", "1.0"),
                    Ref.FixedFolder(app.Path, Ref.FileEntry("good.txt", null, Ref.Checksum(good)), Ref.FileEntry("missing.txt", null, "1234"))));
                // A second product whose folder lists no files, so the report count shows which
                // products were verified.
                install.Write("IQProducts/Other/base.xml", Ref.File("<BASE/>", Ref.FixedProduct("Other", "1.0"), Ref.FixedFolder(app.Path)));
                string exe = Path.Combine(install.Path, "bin", "Agilent.IQ.IQTInvoker.exe");

                // Standard error is redirected but not read here; only the usage text on standard
                // output is checked.
                using (var help = Start(exe, "-h"))
                {
                    string usage = help.StandardOutput.ReadToEnd();
                    Assert.True(help.WaitForExit(60000));
                    Assert.Equal(0, help.ExitCode);
                    Assert.Contains("-silent", usage);
                }

                // The lowercase name still selects the Bench folder, and -xml adds an XML report
                // to the default HTML one.
                RunToEnd(Start(exe, "-silent -p:bench -xml"));

                var reports = Directory.GetFiles(Path.Combine(install.Path, "IQReports")).Select(Path.GetFileName).OrderBy(n => n).ToArray();
                // Two reports, both for Bench, so the Other product was not verified.
                Assert.Equal(2, reports.Length);
                Assert.Matches(@"^Bench_\d{8}_\d{6}\.html$", reports[0]);
                Assert.Matches(@"^Bench_\d{8}_\d{6}\.xml$", reports[1]);
                string html = File.ReadAllText(Path.Combine(install.Path, "IQReports", reports[0]));
                Assert.Contains("missing.txt</td><td class=\"Fail\">Fail</td>", html);
                // Without -ok, the passing file is left out of the HTML report.
                Assert.DoesNotContain("good.txt", html);
            }
        }
    }
}

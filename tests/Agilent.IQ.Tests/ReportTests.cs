/*
 * Tests the HTML, XML and PDF report generators against one qualification result. Qualify writes
 * reference files for three install files (one matching its checksum, one missing, one present
 * with a wrong checksum) plus a patch entry, then qualifies them into a one-item collection.
 * Generate renders a collection through the generator for an output type and decodes the bytes.
 * Tests change ShowOkFiles and the product status on the same result objects between renders, so
 * each render shows the results' current state.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using Agilent.IQ.QualificationLogic;
using Agilent.IQ.QualificationLogic.Results;
using Agilent.IQ.ReferenceFileLoader;
using Agilent.IQ.ReportGeneration;
using Xunit;

namespace Agilent.IQ.Tests
{
    public class ReportTests
    {
        /// <summary>Qualifies a product with a file that passes, one that is missing and one whose checksum differs.</summary>
        private static QualifiedSuiteResultCollection Qualify(TempFolder install, bool showOkFiles)
        {
            // Only the reference folder is disposed here; the caller owns the install folder
            // because later assertions build expected paths from it.
            using (var product = new TempFolder())
            {
                // The checksum is computed from the file as written, so good.txt is the one entry
                // that passes.
                string good = install.Write("good.txt", "contents");
                // changed.txt exists but is given the literal checksum "1234" below, so it fails
                // on content rather than on presence.
                install.Write("changed.txt", "other contents");
                product.Write("base.xml", Ref.File("<BASE/>", Ref.FixedProduct("Lab Suite", "2.1"), Ref.FixedFolder(install.Path,
                    Ref.FileEntry("good.txt", null, Ref.Checksum(good)),
                    Ref.FileEntry("missing.txt", null, "1234"),
                    Ref.FileEntry("changed.txt", null, "1234"))));
                // The patch reference has no folder entries; it only supplies the Id 7 and
                // "Service Pack 7" descriptor that the HTML and PDF reports are expected to show.
                product.Write("patch.xml", Ref.File("<PATCH Type=\"mandatorypatch\" Id=\"7\" Descriptor=\"Service Pack 7\"/>", Ref.FixedProduct("x", "x"), ""));
                // The loader builds one manifest from every reference file in the folder, so the
                // base and the patch qualify as one product.
                var suite = new QualifiedSuite(new LooseRefFileLoader(product.Path).GetManifest());
                var result = suite.Qualify(Run.Status, Run.Worker(), Run.Args());
                // The generators read ShowOkFiles when rendering, so tests can flip it after
                // qualification and render again.
                result.ShowOkFiles = showOkFiles;
                return new QualifiedSuiteResultCollection { result };
            }
        }

        /// <summary>
        /// The encoding is chosen by the caller: UTF-8 for HTML and XML, ISO-8859-1 for PDF, which
        /// maps each byte to one character so binary parts don't break the ASCII text being
        /// searched.
        /// </summary>
        private static string Generate(ReportOutputType type, QualifiedSuiteResultCollection results, Encoding encoding)
        {
            using (var stream = new MemoryStream())
            {
                ReportGenerators.GetGenerator(type).GenerateReport(results, stream);
                // ToArray returns the whole buffer regardless of the stream's position after
                // writing.
                return encoding.GetString(stream.ToArray());
            }
        }

        [Fact]
        public void HtmlReportListsFailuresAndOkFilesOnlyWhenAsked()
        {
            using (var install = new TempFolder())
            {
                var results = Qualify(install, false);
                string html = Generate(ReportOutputType.Html, results, Encoding.UTF8);

                Assert.Contains("Installation Qualification Report", html);
                Assert.Contains("Lab Suite 2.1", html);
                // A failed row is the file-name cell, a status cell whose class matches its text,
                // two empty cells, then the reason text.
                Assert.Contains("missing.txt</td><td class=\"Fail\">Fail</td><td></td><td></td><td>File missing", html);
                Assert.Contains("changed.txt</td><td class=\"Fail\">Fail</td><td></td><td></td><td>Checksum mismatch", html);
                Assert.Contains("Service Pack 7", html);
                // With ShowOkFiles false, passing files are left out of the HTML entirely.
                Assert.DoesNotContain("good.txt", html);

                results[0].ShowOkFiles = true;
                Assert.Contains("good.txt</td><td class=\"Pass\">Pass</td>", Generate(ReportOutputType.Html, results, Encoding.UTF8));

                results[0].Products[0].Status = QualificationStatus.Aborted;
                // Setting the product to Aborted replaces the normal outcome with the abort
                // message on the next render.
                Assert.Contains("The qualification was aborted by the user.", Generate(ReportOutputType.Html, results, Encoding.UTF8));
            }
        }

        [Fact]
        public void XmlReportIsTheSerializedResults()
        {
            using (var install = new TempFolder())
            {
                var doc = new XmlDocument();
                // Encoding.GetString keeps a UTF-8 byte-order mark as U+FEFF, so it is trimmed
                // before parsing.
                doc.LoadXml(Generate(ReportOutputType.Xml, Qualify(install, false), Encoding.UTF8).TrimStart('\uFEFF'));

                // Keys are bare file names; ToDictionary would throw if two destinations held
                // files with the same name.
                var files = doc.SelectNodes("/QualifiedSuiteResultCollection/QualifiedSuiteResult/Products/QualificationResult/Destinations/QualifiedDestinationResult/FileResults/QualifiedFileResults")
                    .Cast<XmlElement>().ToDictionary(f => Path.GetFileName(f["FullPath"].InnerText));
                Assert.Equal("FileMissing", files["missing.txt"]["Reason"].InnerText);
                Assert.Equal("ChecksumMismatch", files["changed.txt"]["Reason"].InnerText);
                // Unlike the HTML report, the XML includes good.txt even though ShowOkFiles is
                // false.
                Assert.Equal("Pass", files["good.txt"]["Status"].InnerText);
                // The Actual value is the checksum CalcOldChecksum computes for the file on disk,
                // not the "1234" from the reference.
                Assert.Equal(Agilent.IQ.Common.Utility.CalcOldChecksum(Path.Combine(install.Path, "changed.txt")).ToString(), files["changed.txt"].SelectSingleNode("FileChecks/FileCheckResults/Actual").InnerText);
            }
        }

        [Fact]
        public void PdfReportCountsFailuresAndListsRows()
        {
            using (var install = new TempFolder())
            {
                var results = Qualify(install, false);
                string pdf = Generate(ReportOutputType.Pdf, results, Encoding.GetEncoding("ISO-8859-1"));

                Assert.StartsWith("%PDF-", pdf);
                // The missing file and the changed file are counted separately, one under each
                // label.
                Assert.Contains("overAll: Fail", pdf);
                Assert.Contains("Invalid files: 1", pdf);
                Assert.Contains("Missing files: 1", pdf);
                Assert.Contains("FullPath=" + Path.Combine(install.Path, "missing.txt"), pdf);
                Assert.Contains("Reason=Checksum mismatch,", pdf);
                Assert.Contains("ID=7 | Description=Service Pack 7", pdf);
                // As in HTML, passing files appear in the PDF only when ShowOkFiles is set.
                Assert.DoesNotContain("good.txt", pdf);

                results[0].ShowOkFiles = true;
                pdf = Generate(ReportOutputType.Pdf, results, Encoding.GetEncoding("ISO-8859-1"));
                Assert.Contains("Files OK: 1", pdf);
                Assert.Contains("FullPath=" + Path.Combine(install.Path, "good.txt"), pdf);
            }
        }

        [Fact]
        public void GenerateReportRefusesBadArguments()
        {
            // Xml shares GenerateFromXmlBase with Html.
            foreach (var type in new[] { ReportOutputType.Html, ReportOutputType.Pdf })
            {
                var generator = ReportGenerators.GetGenerator(type);
                // A non-empty collection, so the third assertion fails only because of the stream.
                var one = new QualifiedSuiteResultCollection { new QualifiedSuiteResult() };
                Assert.Throws<ArgumentNullException>(() => generator.GenerateReport(null, new MemoryStream()));
                Assert.Throws<ArgumentException>(() => generator.GenerateReport(new QualifiedSuiteResultCollection(), new MemoryStream()));
                // A MemoryStream built with writable false is rejected before any report is
                // written.
                Assert.Throws<ArgumentException>(() => generator.GenerateReport(one, new MemoryStream(new byte[0], false)));
            }
        }
    }
}

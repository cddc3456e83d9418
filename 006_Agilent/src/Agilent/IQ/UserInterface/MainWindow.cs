namespace Agilent.IQ.UserInterface
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.IO;
    using System.Linq;
    using System.Windows.Forms;
    using Agilent.IQ.QualificationLogic;
    using Agilent.IQ.QualificationLogic.Results;
    using Agilent.IQ.ReferenceFileLoader;
    using Agilent.IQ.ReportGeneration;

    /// <summary>
    /// Lists the qualifiable products found, verifies the checked ones and writes their reports.
    /// </summary>
    partial class MainWindow : Form
    {
        private readonly CommandLineOptions _options;
        private readonly string _installFolder;
        private readonly QualifiedSuiteResultCollection _results = new QualifiedSuiteResultCollection();

        public MainWindow(CommandLineOptions options)
        {
            if (options == null) throw new ArgumentNullException("options");
            _options = options;
            // The folder above the one holding this assembly. Inside the utility's AppDomain the
            // start-up path is the utility's folder, so it is not used.
            _installFolder = Path.GetDirectoryName(Path.GetDirectoryName(typeof(MainWindow).Assembly.Location));
            InitializeComponent();
        }

        /// <summary>One product of a suite in the list.</summary>
        private sealed class ProductItem
        {
            public QualifiedSuite Suite;
            public QualificationManifest Manifest;
            public string Text;

            public override string ToString()
            {
                return Text;
            }
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            try
            {
                foreach (var suite in ProductLoader.GetInstalledSuites(_installFolder))
                {
                    foreach (var manifest in suite.Manifests)
                    {
                        string product = manifest.ProductNameLookup.GetValue();
                        var names = new[] { suite.Name, product, Path.GetFileName(manifest.BaseProductFolder) };
                        // An item starts checked when the suite name, the product name or the base
                        // folder's name matches a requested product, ignoring case.
                        bool named = _options.Products.Intersect(names, StringComparer.OrdinalIgnoreCase).Any();
                        // Shown as suite, product and version, for example "S - P 1.0".
                        var item = new ProductItem { Suite = suite, Manifest = manifest, Text = suite.Name + " - " + product + " " + manifest.VersionLookup.GetValue() };
                        productList.Items.Add(item, named);
                    }
                }
            }
            catch (Exception ex)
            {
                // A failure part way leaves the items added before it in the list.
                ShowError(ex);
            }
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            if (!_options.Silent) return;

            // In silent mode with no products named, every product is verified. If nothing ends up
            // checked, the window closes without running.
            if (_options.Products.Count == 0)
            {
                for (int i = 0; i < productList.Items.Count; i++) productList.SetItemChecked(i, true);
            }
            if (!Verify()) Close();
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            // This only requests a stop; the worker keeps running until its own code notices.
            if (worker.IsBusy) worker.CancelAsync();
            base.OnFormClosing(e);
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            base.OnFormClosed(e);
            // The IQT utility that runs this tool in its own AppDomain waits for this flag.
            var callingDomain = AppDomain.CurrentDomain.GetData("CallingDomain") as AppDomain;
            // Only set when run from another AppDomain that stored "CallingDomain".
            if (callingDomain != null) callingDomain.SetData("IsExecutionCompleted", true);
        }

        private void OnVerifyClick(object sender, EventArgs e)
        {
            Verify();
        }

        private void OnCancelClick(object sender, EventArgs e)
        {
            worker.CancelAsync();
        }

        /// <summary>Starts the qualification of the checked products; false when none is checked.</summary>
        private bool Verify()
        {
            var selection = new SelectedQualifiedSuiteCollection();
            // One selection per suite, holding that suite's checked manifests.
            foreach (var suite in productList.CheckedItems.Cast<ProductItem>().GroupBy(item => item.Suite))
            {
                selection.Add(new SelectedQualifiedSuite(suite.Key, new Collection<QualificationManifest>(suite.Select(item => item.Manifest).ToList())));
            }
            if (selection.Count == 0)
            {
                ShowError(new InvalidOperationException("Select at least one product to verify."));
                return false;
            }

            // Cleared so that reports only ever cover the current run.
            _results.Clear();
            verifyButton.Enabled = false;
            productList.Enabled = false;
            cancelButton.Enabled = true;
            worker.RunWorkerAsync(selection);
            return true;
        }

        private void OnDoWork(object sender, DoWorkEventArgs e)
        {
            // Runs on the worker thread. A suite's result is added before the cancel check, so a
            // cancelled run still reports the suites it reached.
            foreach (SelectedQualifiedSuite selected in (SelectedQualifiedSuiteCollection)e.Argument)
            {
                var result = selected.Suite.Qualify(selected.Manifests, OnStatus, worker, e);
                result.ShowOkFiles = _options.ShowOkFiles;
                _results.Add(result);
                if (worker.CancellationPending) break;
            }
        }

        private void OnStatus(StatusReportContext context, StatusReportSeverity severity, bool setInitialValues, int initialValue,
            int increment, int maxLength, string format, params object[] items)
        {
            if (InvokeRequired)
            {
                // BeginInvoke does not block the worker while the UI thread updates.
                BeginInvoke(new LogStatusReport(OnStatus), context, severity, setInitialValues, initialValue, increment, maxLength, format, items);
                return;
            }

            if (setInitialValues)
            {
                // A zero or negative length would give Maximum 0, so 1 is the floor; the value is
                // kept within 0..Maximum.
                progressBar.Maximum = Math.Max(maxLength, 1);
                progressBar.Value = Math.Min(Math.Max(initialValue, 0), progressBar.Maximum);
            }
            else
            {
                // Increments past the end stop at Maximum instead of throwing.
                progressBar.Value = Math.Min(progressBar.Value + increment, progressBar.Maximum);
            }
            try
            {
                // A format that does not match its items shows the raw text rather than failing
                // the run.
                statusLabel.Text = string.Format(format, items ?? new object[0]);
            }
            catch (FormatException)
            {
                statusLabel.Text = format;
            }
        }

        private void OnWorkCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Reports are written even after an error or a cancel, from whatever results were
            // collected.
            if (e.Error != null) ShowError(e.Error);
            WriteReports();
            verifyButton.Enabled = true;
            productList.Enabled = true;
            cancelButton.Enabled = false;
            if (_options.Silent || _options.ExitOnFinish) Close();
        }

        /// <summary>
        /// Writes the results into IQReports, one file per type for every suite with SingleReport,
        /// else one per suite and type.
        /// </summary>
        private void WriteReports()
        {
            if (_results.Count == 0) return;
            try
            {
                var types = new List<ReportOutputType>();
                if (_options.HtmlReport) types.Add(ReportOutputType.Html);
                if (_options.PdfReport) types.Add(ReportOutputType.Pdf);
                if (_options.XmlReport) types.Add(ReportOutputType.Xml);

                string folder = Path.Combine(_installFolder, "IQReports");
                Directory.CreateDirectory(folder);
                // One stamp for every file of a run; a second run within the same second
                // overwrites them.
                string stamp = DateTime.Now.ToString("yyyyMMdd_HHmmss");
                var reports = _options.SingleReport
                    ? new[] { _results }
                    : _results.Select(result => new QualifiedSuiteResultCollection { result }).ToArray();

                var written = new List<string>();
                foreach (var report in reports)
                {
                    // Named after the first suite, so a single report takes that suite's name.
                    // Invalid file-name characters become '_', as in "A/B" to "A_B".
                    string name = string.Concat((report[0].Name ?? "IQReport").Select(c => Path.GetInvalidFileNameChars().Contains(c) ? '_' : c));
                    foreach (var type in types)
                    {
                        // The extension is the lower-case type name, for example Pdf gives ".pdf".
                        string path = Path.Combine(folder, name + "_" + stamp + "." + type.ToString().ToLowerInvariant());
                        using (var stream = File.Create(path))
                        {
                            ReportGenerators.GetGenerator(type).GenerateReport(report, stream);
                        }
                        written.Add(path);
                    }
                }
                statusLabel.Text = "Reports: " + string.Join(", ", written);
                if (_options.OpenReportsAfter)
                {
                    // Each report opens in the program associated with its extension.
                    foreach (var path in written) Process.Start(path);
                }
            }
            catch (Exception ex)
            {
                // A failure stops the remaining reports; files already written stay.
                ShowError(ex);
            }
        }

        private void ShowError(Exception ex)
        {
            // Silent runs write to standard error instead of showing a dialog.
            if (_options.Silent)
                Console.Error.WriteLine(ex.Message);
            else
                MessageBox.Show(this, ex.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
    }
}

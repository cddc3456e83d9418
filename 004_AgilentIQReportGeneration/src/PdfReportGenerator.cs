/*
 * Builds a PDF installation qualification report from the first suite result and its first
 * product, using a report layout embedded in the assembly. GenerateReportImplementation clears the
 * per-instance row collections and chooses a layout by UI culture. GetReportParameters then runs
 * the patch, registry, PRODUCT/SYS file, GAC and registration scans; these fill the collections
 * and return the summary texts. After the parameters are set, InitializeDataSources binds the
 * collections to named datasets, and the rendered bytes are written to the caller's stream. The
 * scans share the collections and the _show* flags, so their call order decides which totals each
 * summary sees.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using Microsoft.Reporting.WinForms;
using Agilent.IQ.QualificationLogic;
using Agilent.IQ.QualificationLogic.Results;

namespace Agilent.IQ.ReportGeneration
{
    /// <summary>
    /// Generates PDF reports.
    /// </summary>
    public sealed class PdfReportGenerator : GenerateFromObjectBase
    {
        /// <summary>
        /// Row collections shared by the scan methods. Each scan appends to them,
        /// GetReportParameters reads their counts to set the show flags, and InitializeDataSources
        /// binds them to the report. ClearAllCollections empties them at the start of every
        /// generation, so one instance can produce several reports without rows carrying over.
        /// </summary>
        private Collection<OkFileSummary> _okFiles = new Collection<OkFileSummary>();
        private Collection<NotOkSummary> _notOkFiles = new Collection<NotOkSummary>();
        private Collection<MissingSummary> _missingFiles = new Collection<MissingSummary>();
        private Collection<PatchDetails> _patchDetails = new Collection<PatchDetails>();
        private Collection<MissingSummary> _systemMissingFiles = new Collection<MissingSummary>();
        private Collection<OkFileSummary> _gacOkFiles = new Collection<OkFileSummary>();
        private Collection<NotOkSummary> _gacNotOkFiles = new Collection<NotOkSummary>();
        private Collection<MissingSummary> _gacMissingFiles = new Collection<MissingSummary>();

        /// <summary>
        /// Registration rows come from both the PRODUCT and SYS scans whenever COM checking applies
        /// to a file. Missing files are stored with the FileMissing text in InstalledVersion, which
        /// is why all three use OkFileSummary.
        /// </summary>
        private Collection<OkFileSummary> _registeredOkFiles = new Collection<OkFileSummary>();
        private Collection<OkFileSummary> _registeredMissingFiles = new Collection<OkFileSummary>();
        private Collection<OkFileSummary> _registeredNotOkFiles = new Collection<OkFileSummary>();
        /// <summary>
        /// Registry rows are filled only by GetRegistryReportSummaryMessage, which runs only when
        /// the qualification requested registry entry checks.
        /// </summary>
        private Collection<RegistryOkFiles> _registryOkFiles = new Collection<RegistryOkFiles>();
        private Collection<RegistryNotOkFiles> _registryNotOkFiles = new Collection<RegistryNotOkFiles>();
        /// <summary>
        /// Copied from the first suite result before any scan runs. When false, passing files and
        /// registry entries are never collected, so OK rows and OK counts drop out of the report.
        /// </summary>
        private bool _showOkFiles = false;
        /// <summary>
        /// Set to true only by GetGacFilesMessage when it sees a GAC destination.
        /// ClearAllCollections resets it to false.
        /// </summary>
        private bool _showGacFiles = false;
        /// <summary>
        /// False for aborted qualifications. It switches the report between the full summary and
        /// the aborted message.
        /// </summary>
        private bool _showAllSummary = false;
        /// <summary>
        /// Initializes a new instance of the <see cref="PdfReportGenerator"/> class.
        /// </summary>
        internal PdfReportGenerator()
        {
        }

        /// <summary>
        /// Method to generate a report given a set of results.
        /// </summary>
        /// <param name="results">Results object to generate report from.</param>
        /// <param name="outputDestination">Output stream for the report.</param>
        protected override void GenerateReportImplementation(QualifiedSuiteResultCollection results, Stream outputDestination)
        {
            // The LocalReport is disposed when generation ends, and a new one is created per call,
            // so data sources never pile up across reports.
            using (LocalReport report = new LocalReport())
            {
                // Must run before any scan, because every scan only appends and every summary
                // count reads the whole collection.
                ClearAllCollections();
                // Chooses the embedded layout by UI culture tag: "ja-JP" gets the JPN layout,
                // "zh-CN" or "zh-Hans" gets the CHS layout, and any other tag gets the default
                // layout.
                if (System.Threading.Thread.CurrentThread.CurrentUICulture.IetfLanguageTag.Equals("ja-JP"))
                    report.ReportEmbeddedResource = "Agilent.IQ.ReportGeneration.Pdf.IQTReportJPN.rdlc";
                else if (System.Threading.Thread.CurrentThread.CurrentUICulture.IetfLanguageTag.Equals("zh-CN") || System.Threading.Thread.CurrentThread.CurrentUICulture.IetfLanguageTag.Equals("zh-Hans"))
                    report.ReportEmbeddedResource = "Agilent.IQ.ReportGeneration.Pdf.IQTReportCHS.rdlc";
                else
                    report.ReportEmbeddedResource = "Agilent.IQ.ReportGeneration.Pdf.IQTReport.rdlc";

                // An empty result set, a null first result, or a first result with no usable first
                // product leaves the stream untouched and raises no error. Only index 0 is ever
                // reported.
                if (results.Count > 0 && results[0] != null)
                {
                    QualifiedSuiteResult qualifiedSuiteResult = results[0];
                    // Has to be set before GetReportParameters, since every scan tests it to
                    // decide whether passing rows are kept.
                    _showOkFiles = qualifiedSuiteResult.ShowOkFiles;
                    if (qualifiedSuiteResult.Products.Count > 0 && qualifiedSuiteResult.Products[0] != null)
                    {
                        // Parameters are computed first because computing them runs the scans that
                        // fill the collections InitializeDataSources then binds.
                        IEnumerable<ReportParameter> reportParameters = GetReportParameters(qualifiedSuiteResult.Products[0]);
                        report.SetParameters(reportParameters);
                        InitializeDataSources(report.DataSources);
                        // Refresh makes the report pick up the parameters and datasets. Rendering
                        // is attempted only if the report then says it is ready.
                        report.Refresh();
                        if (report.IsReadyForRendering)
                        {
                            Warning[] warnings;
                            string[] streamids;
                            string mimeType;
                            string encoding;
                            string extension;

                            // Renders to the "Pdf" format with no device info; the MIME type,
                            // encoding, extension and stream id outputs are not used.
                            byte[] bytes = report.Render("Pdf",
                                                 null,
                                                 out mimeType,
                                                 out encoding,
                                                 out extension,
                                                 out streamids,
                                                 out warnings);
                            // Bytes are written only for a non-empty render with zero warnings.
                            // With any warning, nothing reaches the stream and the exception below
                            // is thrown.
                            if (bytes != null && bytes.Length != 0 && warnings.Length == 0)
                            {
                                outputDestination.Write(bytes, 0, bytes.Length);
                            }

                            if (warnings.Length != 0)
                            {
                                // The warning array is attached under the "Warnings" key of the
                                // exception's Data so callers can inspect each render warning.
                                var ex = new ReportGenerationException("There were warnings while generation the PDF report");
                                ex.Data.Add("Warnings", warnings);
                                throw ex;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Resets everything the scans write, except _showOkFiles and _showAllSummary, which are
        /// reassigned on every generation before they are read.
        /// </summary>
        private void ClearAllCollections()
        {
            _patchDetails.Clear();
            _okFiles.Clear();
            _notOkFiles.Clear();
            _missingFiles.Clear();
            _systemMissingFiles.Clear();
            _registeredOkFiles.Clear();
            _registeredNotOkFiles.Clear();
            _registeredMissingFiles.Clear();
            _gacMissingFiles.Clear();
            _gacOkFiles.Clear();
            _gacNotOkFiles.Clear();
            _registryOkFiles.Clear();
            _registryNotOkFiles.Clear();
            _showGacFiles = false;
        }

        /// <summary>
        /// Runs every scan for the product and returns the full parameter set. The display flags
        /// are read only after all scans finish, so each count includes every row the scans added.
        /// </summary>
        private IEnumerable<ReportParameter> GetReportParameters(QualificationResult qualResult)
        {
            string fileRegistrationReportSummaryMessage = string.Empty;
            string fileReportSummaryMessage = string.Empty;
            string registryReportSummaryMessage = string.Empty;
            string gacFileReportSummaryMessage = string.Empty;
            string overAll = string.Empty;
            string systemFileSummaryMessage = string.Empty;
            string abortedMessage = string.Empty;
            string patchDetails = Resources.NotApplicable;            

            // For an aborted run no scan executes, so every collection stays empty, every
            // row-section flag is false, and only the aborted message and the general information
            // are filled.
            if (!qualResult.Status.Equals(QualificationStatus.Aborted))
            {
                _showAllSummary = true;
                // The patch rows go to _patchDetails, and the returned text becomes the
                // "additionalPackages" value: Details when there are rows, otherwise
                // NotApplicable.
                patchDetails = GetPatchDetails(qualResult);
                // The overall result text comes from GetStatus. Since Aborted is handled in the
                // else branch, only Pass, Fail, PassWithException or an unmapped status reaches
                // it.
                overAll = GetStatus(qualResult.Status);
                if (qualResult.RegistryEntriesCheck)
                    registryReportSummaryMessage = GetRegistryReportSummaryMessage(qualResult);
                else
                    registryReportSummaryMessage = Resources.RegistryEntryCheckNotRequiredMessage;
                // Call order matters here. This call fills the registration collections that
                // GetFileRegistrationReportSummaryMessage only reads, so it must run before that
                // method. When COM registration checking is off, every file goes to
                // the plain file lists instead.
                fileReportSummaryMessage = GetFileSummaryMessage(qualResult, qualResult.ComRegistrationCheck, out systemFileSummaryMessage);
                // The GAC scan fills its own three collections and sets _showGacFiles, so its
                // order relative to the file scans does not change any totals.
                gacFileReportSummaryMessage = GetGacFilesMessage(qualResult); // Collect the GAC files summary message
                // The registration summary only counts collections that GetFileSummaryMessage has
                // already filled; when COM checking is off, a fixed message is used instead.
                if (!qualResult.ComRegistrationCheck)
                    fileRegistrationReportSummaryMessage = Resources.FileRegistrationNotRequiredMessage;
                else
                    fileRegistrationReportSummaryMessage = GetFileRegistrationReportSummaryMessage();
            }
            else
            {
                _showAllSummary = false;
                abortedMessage = Resources.AbortedQualificationByUserMessage;
            }

            // Built after the scans because each show flag is evaluated here from the current
            // collection counts. For example, two failed registry checks give
            // showRegistryInvalidFiles "True", while an empty _gacMissingFiles gives
            // showGacMissingSection "False".
            ReportParameter[] reportParameters = new ReportParameter[] 
            {
                // Resource strings
                new ReportParameter("IQReportString", Resources.InstallationQualificationReport),
                new ReportParameter("dateString", Resources.Date),
                new ReportParameter("timeString", Resources.Time),
                new ReportParameter("hostNameString", Resources.HostName),
                new ReportParameter("windowsUserString", Resources.WindowsUserName),
                new ReportParameter("baseRevisionString", Resources.BaseRevisionNumber),
                new ReportParameter("productNameString", Resources.ProductName),
                new ReportParameter("installTypeString", Resources.InstallType),
                new ReportParameter("additionalPackagesString", Resources.AdditionalPackages),
                new ReportParameter("baseFileString", Resources.BaseReferenceFileName),
                new ReportParameter("summaryString", Resources.Summary),
                new ReportParameter("ovelAllString", Resources.OverallEvaluationofInstallationCheck),
                new ReportParameter("fileSummaryString", Resources.FileReportSummary),
                new ReportParameter("systemFileString", Resources.Systemfiledifferencesfound),
                new ReportParameter("fileRegisteredString", Resources.FilesRegistrationReportSummary),
                new ReportParameter("registryReportString", Resources.RegistryReportSummary),
                new ReportParameter("detailString", Resources.Details),
                new ReportParameter("okFilesString", Resources.OkFiles),
                new ReportParameter("idString", Resources.Id),
                new ReportParameter("descriptionString", Resources.Description),
                new ReportParameter("fullPathString", Resources.FullPath),
                new ReportParameter("installedVersionString", Resources.InstalledVersion),
                new ReportParameter("invalidFilesString", Resources.InvalidFiles),
                new ReportParameter("expectedVersionString", Resources.ExpectedVersion),
                new ReportParameter("reasonString", Resources.Reason),
                new ReportParameter("missingFilesString", Resources.MissingFiles),
                new ReportParameter("missingSystemFilesString", Resources.MissingSystemFiles),
                new ReportParameter("fileNameString", Resources.FileName),
                new ReportParameter("gacOkFilesString", Resources.GacOkFiles),
                new ReportParameter("gacInvalidFilesString", Resources.GacInvalidFiles),
                new ReportParameter("gacMissingFilesString", Resources.GacMissingFiles),
                new ReportParameter("registeredOkFilesString", Resources.RegisteredOkFiles),
                new ReportParameter("registeredInvalidFilesString", Resources.RegisteredInvalidFiles),
                new ReportParameter("registeredMissingFilesString", Resources.RegisteredMissingFiles),
                new ReportParameter("registryOkFilesString", Resources.RegistryOkFiles),
                new ReportParameter("keyString", Resources.Key),
                new ReportParameter("valueString", Resources.Value),
                new ReportParameter("registryInvalidFilesString", Resources.RegistryInvalidFiles),
                new ReportParameter("gacFileReportSummary", Resources.GacFileReportSummary),

                // Report Values
                //General information
                new ReportParameter("date", qualResult.Date),
                new ReportParameter("time", qualResult.Time),
                new ReportParameter("hostName", qualResult.MachineName),
                new ReportParameter("userName", qualResult.UserName),
                new ReportParameter("baseRevisionNumber", qualResult.Version),
                new ReportParameter("productName", qualResult.ProductName),
                new ReportParameter("installType", qualResult.InstallType),
                new ReportParameter("additionalPackages", patchDetails),
                new ReportParameter("baseReferenceFilename", qualResult.BaseReferenceFile),

                new ReportParameter("overAll", overAll),
                new ReportParameter("abortedMessage", abortedMessage),
                //File Report Summary
                new ReportParameter("fileReportSummaryMessage", fileReportSummaryMessage),

                //Files Registration Report Summary
                new ReportParameter("fileRegisteredReportSummaryMessage", fileRegistrationReportSummaryMessage),

                //Registry Report Summary
                new ReportParameter("registryReportSummaryMessage", registryReportSummaryMessage),

                //gac report summary
                new ReportParameter("gacFileReportSummaryMessage", gacFileReportSummaryMessage),

                //system report summary
                new ReportParameter("systemFileSummaryMessage", systemFileSummaryMessage),

                //Display parameters
                new ReportParameter("showAbortedMessage", _showAllSummary ? bool.FalseString : bool.TrueString),
                new ReportParameter("showAllSummary", _showAllSummary ? bool.TrueString : bool.FalseString),
                new ReportParameter("showGacFilesSummary", _showGacFiles ? bool.TrueString : bool.FalseString),
                new ReportParameter("showPatchDetails", _patchDetails.Count > 0 ? bool.TrueString : bool.FalseString),
                new ReportParameter("showSystemMissingFiles", _systemMissingFiles.Count > 0 ? bool.TrueString : bool.FalseString),
                new ReportParameter("showRegistryOkFiles", _registryOkFiles.Count > 0 ? bool.TrueString : bool.FalseString),
                new ReportParameter("showRegistryInvalidFiles", _registryNotOkFiles.Count > 0 ? bool.TrueString : bool.FalseString),
                new ReportParameter("includeOkFiles", _okFiles.Count > 0 ? bool.TrueString : bool.FalseString), 
                new ReportParameter("showMissingFiles", _missingFiles.Count > 0 ? bool.TrueString : bool.FalseString), 
                new ReportParameter("showInvalidFiles", _notOkFiles.Count > 0 ? bool.TrueString : bool.FalseString),
                new ReportParameter("showRegisteredOkFiles", _registeredOkFiles.Count > 0 ? bool.TrueString : bool.FalseString), 
                new ReportParameter("showRegisteredInvalidFiles", _registeredNotOkFiles.Count > 0 ? bool.TrueString : bool.FalseString), 
                new ReportParameter("showRegisteredMissingFiles", _registeredMissingFiles.Count > 0 ? bool.TrueString : bool.FalseString),
                new ReportParameter("showGacOk", _gacOkFiles.Count > 0 ? bool.TrueString : bool.FalseString),  
                new ReportParameter("showGacInvalidSection", _gacNotOkFiles.Count > 0 ? bool.TrueString : bool.FalseString),  
                new ReportParameter("showGacMissingSection", _gacMissingFiles.Count > 0 ? bool.TrueString : bool.FalseString)
                
            };

            // Each parameter name must match a parameter declared in the selected rdlc layout, and
            // all three layouts receive the same set.
            return reportParameters;
        }

        /// <summary>
        /// Binds each collection to a dataset name that the rdlc layout expects. The names are
        /// case-sensitive strings, so renaming one here or in the layout separates the table from
        /// its rows.
        /// </summary>
        private void InitializeDataSources(ReportDataSourceCollection dataSources)
        {
            // Called after GetReportParameters, so the collections it hands to the report already
            // hold every row the scans produced.
            ReportDataSource patchDetails = new ReportDataSource("PatchDetails", _patchDetails);
            dataSources.Add(patchDetails);

            //Files Report Summary
            ReportDataSource okFile = new ReportDataSource("OkFiles", _okFiles);
            dataSources.Add(okFile);

            ReportDataSource notOkFile = new ReportDataSource("NotOkFiles", _notOkFiles);
            dataSources.Add(notOkFile);

            ReportDataSource missingFile = new ReportDataSource("MissingFiles", _missingFiles);
            dataSources.Add(missingFile);

            ReportDataSource systemMissingFile = new ReportDataSource("MissingSystemFiles", _systemMissingFiles);
            dataSources.Add(systemMissingFile);               

            //Registry Report Summary
            ReportDataSource registryOkFilesList = new ReportDataSource("registryOkFiles", _registryOkFiles);
            dataSources.Add(registryOkFilesList);

            ReportDataSource registryNotOkFilesList = new ReportDataSource("registryNotOkFiles", _registryNotOkFiles);
            dataSources.Add(registryNotOkFilesList);

            //File Registration Report Summary
            ReportDataSource registeredOkFiles = new ReportDataSource("registeredOkFiles", _registeredOkFiles);
            dataSources.Add(registeredOkFiles);

            ReportDataSource registeredNotOkFiles = new ReportDataSource("registeredNotOkFiles", _registeredNotOkFiles);
            dataSources.Add(registeredNotOkFiles);

            ReportDataSource registeredMissingFiles = new ReportDataSource("registeredMissingFiles", _registeredMissingFiles);
            dataSources.Add(registeredMissingFiles);

            //GAC files data sources
            ReportDataSource gacOkFiles = new ReportDataSource("gacOkFiles", _gacOkFiles);
            dataSources.Add(gacOkFiles);
            ReportDataSource gacNotOkFiles = new ReportDataSource("gacNotOkFiles", _gacNotOkFiles);
            dataSources.Add(gacNotOkFiles);
            ReportDataSource gacMissingFiles = new ReportDataSource("gacMissingFiles", _gacMissingFiles);
            dataSources.Add(gacMissingFiles);
        }

        /// <summary>
        /// This method scans only SYS destinations. It sorts each file into the registration
        /// lists, the missing system file list or the OK list, following the same COM rules as
        /// installed files.
        /// </summary>
        private string GetSystemFileStatusMessage(QualificationResult qualResult, bool comRegistration)
        {
            // Only SYS destinations are read; PRODUCT and GAC destinations are handled by
            // GetFileSummaryMessage and GetGacFilesMessage.
            foreach (QualifiedDestinationResult destination in qualResult.Destinations)
            {
                if (destination.DestinationType.Equals(QualifiedDestinationType.SYS))
                {
                    foreach (QualifiedFileResults result in destination.FileResults)
                    {

                        // A file goes to the registration lists only when COM checking is on for
                        // the whole run and the file itself requests it. Otherwise it is treated
                        // as a plain system file.
                        if (comRegistration && result.ComRegistrationCheck)
                        {
                            // Tests run in a fixed order: missing first, then Fail, then Pass. A
                            // missing file that also failed is listed once, as registered-missing.
                            // A file with another status, such as PassWithException, is not listed
                            // at all.
                            if (!result.Exists)
                            {
                                OkFileSummary obj = new OkFileSummary();
                                obj.FullPath = result.FullPath;
                                obj.InstalledVersion = Resources.FileMissing;
                                _registeredMissingFiles.Add(obj);
                            }
                            else if (result.Status.Equals(QualificationStatus.Fail))
                            {
                                OkFileSummary obj = new OkFileSummary();
                                obj.FullPath = result.FullPath;
                                // Failure reasons are turned into readable text by GetReason, and
                                // that text is shown in the InstalledVersion column of the
                                // registration table.
                                obj.InstalledVersion = GetReason(result.Reason);
                                _registeredNotOkFiles.Add(obj);
                            }
                            else if (_showOkFiles)
                            {
                                // Passing registered files are kept only when _showOkFiles is
                                // true. Passing system files land in _okFiles, so they count
                                // toward the main file OK total.
                                if (result.Status.Equals(QualificationStatus.Pass))
                                {
                                    OkFileSummary obj = new OkFileSummary();
                                    obj.FullPath = result.FullPath;
                                    obj.InstalledVersion = result.ActualVersion;
                                    _registeredOkFiles.Add(obj);
                                }
                            }
                        }
                        else
                        {
                            // A SYS file is listed as a missing system file whenever its
                            // status is Fail, whatever the reason. Exists is not consulted on this
                            // path.
                            if (result.Status.Equals(QualificationStatus.Fail))
                            {
                                // Only the path is recorded, so the missing system files table
                                // carries no version or reason.
                                MissingSummary obj = new MissingSummary();
                                obj.FullPath = result.FullPath;
                                _systemMissingFiles.Add(obj);
                            }
                            else if (result.Status.Equals(QualificationStatus.Pass) && _showOkFiles)
                            {
                                OkFileSummary obj = new OkFileSummary();
                                obj.FullPath = result.FullPath;
                                obj.InstalledVersion = result.ActualVersion;
                                _okFiles.Add(obj);
                            }
                        }
                    }
                }
            }

            //generate system filesMissing
            if (_systemMissingFiles.Count > 0)
                return Resources.MissingSystemFiles + " " + _systemMissingFiles.Count.ToString() + "\n";
            // Returns, for example, the MissingSystemFiles label followed by " 2\n" when two SYS
            // files failed, or an empty string when none failed.
            return string.Empty;
        }

        /// <summary>
        /// This method scans PRODUCT destinations, then SYS through
        /// GetSystemFileStatusMessage. It returns the file summary text and hands back the system
        /// file text through the out parameter.
        /// </summary>
        private string GetFileSummaryMessage(QualificationResult qualResult, bool comRegistration, out string fileSystemMessage)
        {
            // Classifies PRODUCT files into the plain or registration lists, then runs the SYS
            // scan and builds the file summary from the combined totals.
            string fileReportStr = string.Empty;
            foreach (QualifiedDestinationResult destination in qualResult.Destinations)
            {
                // Only PRODUCT destinations are scanned here; the SYS scan is called once, after
                // this loop ends.
                if (destination.DestinationType.Equals(QualifiedDestinationType.PRODUCT))
                {
                    foreach (QualifiedFileResults result in destination.FileResults)
                    {
                        //Before processing other files, checking if the Com registration flag is set
                        if (comRegistration && result.ComRegistrationCheck)
                        {
                            // Same ordering as the SYS scan: a non-existent file is recorded as
                            // registered-missing even if its status is Fail.
                            if (!result.Exists)
                            {
                                OkFileSummary obj = new OkFileSummary();
                                obj.FullPath = result.FullPath;
                                obj.InstalledVersion = Resources.FileMissing;
                                _registeredMissingFiles.Add(obj);
                            }
                            else if (result.Status.Equals(QualificationStatus.Fail))
                            {
                                OkFileSummary obj = new OkFileSummary();
                                obj.FullPath = result.FullPath;
                                obj.InstalledVersion = GetReason(result.Reason);
                                _registeredNotOkFiles.Add(obj);
                            }
                            else if (_showOkFiles)
                            {
                                if (result.Status.Equals(QualificationStatus.Pass))
                                {
                                    OkFileSummary obj = new OkFileSummary();
                                    obj.FullPath = result.FullPath;
                                    obj.InstalledVersion = result.ActualVersion;
                                    _registeredOkFiles.Add(obj);
                                }
                            }
                        }
                        else
                        {
                            // For plain files, existence is checked before status, so a missing
                            // file appears only in _missingFiles and never in _notOkFiles.
                            if (!result.Exists)
                            {
                                MissingSummary obj = new MissingSummary();
                                obj.FullPath = result.FullPath;
                                _missingFiles.Add(obj);
                            }
                            else if (result.Status.Equals(QualificationStatus.Fail))
                            {
                                // Invalid rows carry the reason text and both versions, so the
                                // invalid files table can show expected and installed side by
                                // side.
                                NotOkSummary obj = new NotOkSummary();
                                obj.FullPath = result.FullPath;
                                obj.Reason = GetReason(result.Reason);
                                obj.InstalledVersion = result.ActualVersion;
                                obj.ExpectedVersion = result.ExpectedVersion;
                                _notOkFiles.Add(obj);
                            }
                            else if (result.Status.Equals(QualificationStatus.Pass) && _showOkFiles)
                            {
                                // Passing files with other statuses, such as PassWithException,
                                // fall through all branches and are not listed anywhere.
                                OkFileSummary obj = new OkFileSummary();
                                obj.FullPath = result.FullPath;
                                obj.InstalledVersion = result.ActualVersion;
                                _okFiles.Add(obj);
                            }
                        }
                    }
                }
            }

            //generate system file message
            fileSystemMessage = GetSystemFileStatusMessage(qualResult, comRegistration);

            //generate file report summary message
            fileReportStr = string.Empty;
            // The OK total is read after the SYS scan, so it includes both PRODUCT and SYS passing
            // files. For example, with 3 passing PRODUCT files and 1 passing SYS file, it reads
            // "FileOk 4".
            if (_okFiles.Count > 0)
                fileReportStr = Resources.FileOk + " " + _okFiles.Count.ToString() + "\n\n";
            // With 1 invalid and 0 missing files, this adds the MissingInvalidFileFound line and
            // then a tab-indented "InvalidFiles 1" line. The missing line is skipped because that
            // count is zero.
            if (_notOkFiles.Count > 0 || _missingFiles.Count > 0)
            {
                fileReportStr = fileReportStr + Resources.MissingInvalidFileFound + "\n\n";

                if (_notOkFiles.Count > 0)
                    fileReportStr = fileReportStr + "\t\t\t\t" + Resources.InvalidFiles + " " + _notOkFiles.Count.ToString() + "\n\n";
                if (_missingFiles.Count > 0)
                    fileReportStr = fileReportStr + "\t\t\t\t" + Resources.MissingFiles + " " + _missingFiles.Count.ToString() + "\n\n";
            }
            else
            {
                // Used when no PRODUCT file is invalid or missing; SYS failures do not affect this
                // line.
                fileReportStr = fileReportStr + Resources.NoMissingInvalidFile + "\n\n";
            }
            // The "no system file difference" line is added only when no SYS failures were
            // recorded. Otherwise the count is reported separately through
            // systemFileSummaryMessage.
            if (_systemMissingFiles.Count == 0)
                fileReportStr = fileReportStr + Resources.NoSystemFileDifference;
            return fileReportStr;
        }

        /// <summary>
        /// Reads only the registration collections, which GetFileSummaryMessage must have filled;
        /// calling it earlier would report every count as zero.
        /// </summary>
        private string GetFileRegistrationReportSummaryMessage()
        {
            string fileRegisteredStr = string.Empty;
            // The OK count line appears only when passing registered files were collected, which
            // requires _showOkFiles.
            if (_registeredOkFiles.Count > 0)
                fileRegisteredStr = Resources.RegisteredFiles + " " + _registeredOkFiles.Count.ToString() + "\n\n";
            // For example, 2 unregistered files give NotRegisteredFileFound and then a
            // tab-indented "FilesnotRegistered 2". With none, the NotRegisteredNone line is used
            // instead.
            if (_registeredNotOkFiles.Count > 0)
            {
                fileRegisteredStr = fileRegisteredStr + Resources.NotRegisteredFileFound + "\n\n";
                fileRegisteredStr = fileRegisteredStr + "\t\t\t\t" + Resources.FilesnotRegistered +
                                    " " + _registeredNotOkFiles.Count.ToString() + "\n\n";
            }
            else
                fileRegisteredStr = fileRegisteredStr + Resources.NotRegisteredNone + "\n\n";
            // The last line has no trailing newline: it is either the missing-registered count or
            // the no-missing text.
            if (_registeredMissingFiles.Count > 0)
                fileRegisteredStr = fileRegisteredStr + Resources.RegisteredMissingFiles + " " + _registeredMissingFiles.Count.ToString();
            else
                fileRegisteredStr = fileRegisteredStr + Resources.Nomissingregisteredfilesfound;
            return fileRegisteredStr;
        }

        /// <summary>
        /// Collects registry check rows from the general checks and returns the registry summary
        /// built from their counts.
        /// </summary>
        private string GetRegistryReportSummaryMessage(QualificationResult qualResult)
        {
            string registryReportStr = string.Empty;

            foreach (GeneralCheckResult check in qualResult.GeneralChecks)
            {
                // Only registry checks are taken; other kinds of general check are skipped by the
                // cast.
                RegistryCheckResult checkResult = check as RegistryCheckResult;

                if (checkResult != null)
                {
                    //For registry
                    if (checkResult.Status.Equals(QualificationStatus.Pass) && _showOkFiles)
                    {
                        // A passing entry is kept only when _showOkFiles is true. A pass while it
                        // is false, or any status other than Pass or Fail, is ignored.
                        RegistryOkFiles obj = new RegistryOkFiles();
                        obj.Key = checkResult.KeyPath;
                        obj.Value = checkResult.ValueData;
                        _registryOkFiles.Add(obj);
                    }
                    else if (checkResult.Status.Equals(QualificationStatus.Fail))
                    {
                        // The failure explanation is stored as the reason column of the invalid
                        // registry table.
                        RegistryNotOkFiles obj = new RegistryNotOkFiles();
                        obj.Key = checkResult.KeyPath;
                        obj.Value = checkResult.ValueData;
                        obj.Reason = checkResult.Explanation;
                        _registryNotOkFiles.Add(obj);
                    }
                }
            }
            //generate registry report summary message
            if (_registryOkFiles.Count > 0)
                registryReportStr = Resources.RegistryOkFiles + " " + _registryOkFiles.Count.ToString() + "\n\n";
            // For example, 1 failed entry with no OK rows gives the RegistryInvalidEntry line, a
            // newline, and a tab-indented "RegistryInvalidEntrySubtitle 1". With no failures, only
            // the NoInvalidRegistryEntry text is used.
            if (_registryNotOkFiles.Count > 0)
            {
                registryReportStr = registryReportStr + Resources.RegistryInvalidEntry + "\n";
                registryReportStr = registryReportStr + "\t\t\t\t" + Resources.RegistryInvalidEntrySubtitle + " " + _registryNotOkFiles.Count.ToString();
            }
            else
                registryReportStr = registryReportStr + Resources.NoInvalidRegistryEntry;

            return registryReportStr;
        }

        /// <summary>
        /// Adds one row per patch and returns the label text for the additionalPackages field.
        /// </summary>
        private string GetPatchDetails(QualificationResult qualResult)
        {
            string patchDetails = Resources.NotApplicable;
            // A null or empty patch list leaves _patchDetails empty, so the result stays
            // NotApplicable and showPatchDetails becomes "False".
            if (qualResult.Patches != null && qualResult.Patches.Count > 0)
            {
                foreach (QualifiedPatchResult p in qualResult.Patches)
                {
                    PatchDetails obj = new PatchDetails();
                    obj.ID = p.PatchId.ToString();
                    obj.Description = p.Name;
                    _patchDetails.Add(obj);
                }
            }
            // Decides from the collection rather than the patch list. Since the collection was
            // just cleared, the two counts agree.
            if (_patchDetails.Count > 0)
                patchDetails = Resources.Details;
            return patchDetails;
        }

        /// <summary>
        /// This method collects shared-assembly rows from GAC destinations and returns their
        /// summary text. It returns empty when there are no destinations at all.
        /// </summary>
        private string GetGacFilesMessage(QualificationResult qualResult)
        {
            string gacFilesMessage = string.Empty;
            // Add in third loop to process GAC Files.
            if (qualResult.Destinations == null)
            {
                // A null destination list returns an empty message without setting _showGacFiles,
                // so the GAC section stays hidden.
                return gacFilesMessage;
            }
            foreach (QualifiedDestinationResult destination in qualResult.Destinations)
            {
                // Seeing any GAC destination turns on the GAC section, even when it ends up
                // with no rows.
                if (destination.DestinationType.Equals(QualifiedDestinationType.GAC))
                {
                    _showGacFiles = true;
                    // A GAC destination with no file results still turns the section on, but it
                    // adds no rows.
                    if (destination.FileResults == null)
                    {
                        continue;
                    }
                    foreach (QualifiedFileResults result in destination.FileResults)
                    {
                        // Here Pass is tested before Fail, but a missing file is still recorded
                        // only as missing. A passing file with _showOkFiles off, or any other
                        // status, is not listed.
                        if (!result.Exists)
                        {
                            MissingSummary obj = new MissingSummary();
                            obj.FullPath = result.FullPath;
                            _gacMissingFiles.Add(obj);
                        }
                        else if (result.Status.Equals(QualificationStatus.Pass) && _showOkFiles)
                        {
                            OkFileSummary obj = new OkFileSummary();
                            obj.FullPath = result.FullPath;
                            obj.InstalledVersion = result.ActualVersion;
                            _gacOkFiles.Add(obj);
                        }
                        else if (result.Status.Equals(QualificationStatus.Fail))
                        {
                            NotOkSummary obj = new NotOkSummary();
                            obj.FullPath = result.FullPath;
                            obj.Reason = GetReason(result.Reason);
                            obj.ExpectedVersion = result.ExpectedVersion;
                            obj.InstalledVersion = result.ActualVersion;
                            _gacNotOkFiles.Add(obj);
                        }
                    }
                }
            }
            // When no GAC destination exists, the NoInvalidGacFiles text is still returned, but
            // showGacFilesSummary stays "False".
            if (_gacOkFiles.Count > 0)
                gacFilesMessage = Resources.GacOkFiles + " " + _gacOkFiles.Count.ToString() + "\n\n";
            // For example, 1 invalid and 2 missing GAC files give the MissingInvalidGacFiles line
            // followed by two tab-indented count lines: "GacInvalidFiles 1" and "GacMissingFiles
            // 2".
            if (_gacNotOkFiles.Count > 0 || _gacMissingFiles.Count > 0)
            {
                gacFilesMessage = gacFilesMessage + Resources.MissingInvalidGacFiles + "\n";

                if (_gacNotOkFiles.Count > 0)
                    gacFilesMessage = gacFilesMessage + "\t\t\t\t" + Resources.GacInvalidFiles + " " + _gacNotOkFiles.Count.ToString() + "\n\n";
                if (_gacMissingFiles.Count > 0)
                    gacFilesMessage = gacFilesMessage + "\t\t\t\t" + Resources.GacMissingFiles + " " + _gacMissingFiles.Count.ToString() + "\n\n";
            }
            else
            {
                gacFilesMessage = gacFilesMessage + Resources.NoInvalidGacFiles;
            }
            return gacFilesMessage;
        }

        /// <summary>
        /// Maps a raw reason string to display text by looking for each FileCheckFailType name as a
        /// substring. Null or empty input yields an empty string.
        /// </summary>
        private string GetReason(string reason)
        {
            string reasonString = string.Empty;
            if (string.IsNullOrEmpty(reason))
                return reasonString;
            // The matches always come out in a fixed order, whatever order the names have in the
            // input. For example, "VersionMismatch NotRegistered" gives the NotRegistered text, a
            // comma, then the VersionMismatch text. The search is case-sensitive and ordinal.
            if (reason.Contains(FileCheckFailType.NotRegistered.ToString()))
                reasonString = Resources.NotRegistered + ",";
            if (reason.Contains(FileCheckFailType.ChecksumMismatch.ToString()))
                reasonString = reasonString + Resources.ChecksumMismatch + ",";
            if (reason.Contains(FileCheckFailType.FileMissing.ToString()))
                reasonString = reasonString + Resources.FileMissing + ",";
            // VersionMismatch is appended without a comma, while the other three add one. A reason
            // with only ChecksumMismatch therefore ends in a comma.
            if (reason.Contains(FileCheckFailType.VersionMismatch.ToString()))
                reasonString = reasonString + Resources.VersionMismatch;

            return reasonString;
        }

        private string GetStatus(QualificationStatus status)
        {
            // Maps the overall status to its localized label.
            switch (status)
            {
                case QualificationStatus.Pass:
                    return Resources.Pass;
                case QualificationStatus.Fail:
                    return Resources.Fail;
                case QualificationStatus.PassWithException:
                    return Resources.PassWithException;
                // Aborted and any other unmapped status give an empty string, so the overall field
                // is blank.
                default:
                    return string.Empty;
            }
        }
    }
}

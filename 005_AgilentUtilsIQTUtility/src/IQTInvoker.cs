namespace Agilent.Utils.IQTUtility
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Diagnostics.CodeAnalysis;
    using System.IO;
    using System.Reflection;
    using System.Runtime.InteropServices;
    using System.Security.Policy;
    using System.Text;

    /// <summary>
    /// The IQT Invoker.
    /// </summary>
    internal class IQTInvoker
    {
        #region member variables.

        /// <summary>
        /// IQTUtility trace switch.
        /// </summary>
        private static TraceSwitch traceSwitch = new TraceSwitch("IQTUtility", "Agilent.Utils.IQTUtility");

        /// <summary>
        /// Find a valid installation of IQ Tool kit.
        /// </summary>
        private const string IQT_UPGRADE_CODE = "{6DAFE8FB-0FD2-4BC8-914F-6DB9F9CE40DF}";

        /// <summary>
        /// Optional hActCtx is an assembly directory
        /// </summary>
        private const int ACTCTX_FLAG_ASSEMBLY_DIRECTORY_VALID = 4;

        /// <summary>
        /// The operation type to perform.
        /// </summary>
        private OperationType type;

        /// <summary>
        /// Product name.
        /// </summary>
        private string productName;

        /// <summary>
        /// Reference files (and other reference files etc.,) to be associated with the product.
        /// </summary>
        internal List<string> ReferenceFiles = new List<string>();

        /// <summary>
        /// Show all OK Files.
        /// </summary>
        private bool showOkFiles = false;

        /// <summary>
        /// Exit UI Automatically.
        /// </summary>
        private bool exitApplication = false;

        /// <summary>
        /// Silent mode.
        /// </summary>
        private bool silentMode = false;

        /// <summary>
        /// Invoke in ui mode.
        /// </summary>
        private static bool invokeInUIMode = true;

        /// <summary>
        /// Install folder of IQT.
        /// </summary>
        private static string _iqtFolder;

        #region Interop structures and declarations...
    
        /// <summary>
        /// Activation context needed for IQTInvoker.
        /// </summary>
        private struct ACTCTX
        {
            /// <summary>
            /// Size of the structure.
            /// </summary>
            public int cbSize;
    
            /// <summary>
            /// Activation context flag.
            /// </summary>
            public uint dwFlags;
    
            /// <summary>
            /// Source location.
            /// </summary>
            public string lpSource;
    
            /// <summary>
            /// Processor architecture.
            /// </summary>
            public ushort wProcessorArchitecture;
    
            /// <summary>
            /// Language ID of the product
            /// </summary>
            public ushort wLangId;
    
            /// <summary>
            /// The assembly directory where IQTInvoker is located.
            /// </summary>
            public string lpAssemblyDirectory;
    
            /// <summary>
            /// Assembly resource name.
            /// </summary>
            public string lpResourceName;
    
            /// <summary>
            /// Application name associated.
            /// </summary>
            public string lpApplicationName;
        }

        /// <summary>
        /// Create activation context.
        /// </summary>
        /// <param name="actctx">The activation context to be created</param>
        /// <returns>The activation context handle.</returns>
        [DllImport("Kernel32.dll")]
        [SuppressMessage("Microsoft.Design", "CA1060:MovePInvokesToNativeMethodsClass")]
        private static extern IntPtr CreateActCtx(ref ACTCTX actctx);

        /// <summary>
        /// Activate activation context.
        /// </summary>
        /// <param name="hActCtx">The activation context handle to be activated</param>
        /// <param name="lpCookie">The cookie (if present) to be <see cref="DeactivateActCtx"/></param>
        /// <returns>True if activated okay, or False otherwise.</returns>
        [DllImport("Kernel32.dll")]
        [SuppressMessage("Microsoft.Design", "CA1060:MovePInvokesToNativeMethodsClass")]
        private static extern bool ActivateActCtx(IntPtr hActCtx, out uint lpCookie);

        /// <summary>
        /// Deactivate activation context.
        /// </summary>
        /// <param name="dwFlags">The deactivation flag.</param>
        /// <param name="lpCookie">The deactivation cookie</param>
        /// <returns>True if deactivated okay, or False otherwise.</returns>
        [DllImport("Kernel32.dll")]
        [SuppressMessage("Microsoft.Design", "CA1060:MovePInvokesToNativeMethodsClass")]
        private static extern bool DeactivateActCtx(uint dwFlags, uint lpCookie);

        #endregion

        #region Operation of type.

        /// <summary>
        /// The type of operation to invoke.
        /// </summary>
        internal enum OperationType
        {
            /// <summary>
            /// Copy files.
            /// </summary>
            cp, 
            
            /// <summary>
            /// Execute the IQT Invoker
            /// </summary>
            ex, 
            
            /// <summary>
            /// Copy and then execute
            /// </summary>
            cx, 
            
            /// <summary>
            /// Remove.
            /// </summary>
            rm
        }

        #endregion

        #endregion

        #region Public Properties.

        /// <summary>
        /// Gets a value indicating whether to invoke IQT in UI 
        /// </summary>
        public static bool InvokeInUIMode
        {
            get
            {
                return invokeInUIMode;
            }
        }

        #endregion

        #region Initialiazation methods.

        /// <summary>
        /// Initializes IQT by getting the install folder.
        /// </summary>
        /// <returns>True if we could get the folder, or False otherwise.</returns>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        public static bool InitializeIQT()
        {
            try
            {
                // Picks the installed related product with the highest major.minor version; with
                // 2.0, 2.3 and 1.9 installed, 2.3 wins. Comparisons are strict, so on a tie the
                // product enumerated first is kept. A version part above 255 makes Convert.ToByte
                // throw, and the outer catch then returns false.
                byte versionMajor = 0;
                byte versionMinor = 0;

                byte maxVersionMajor = 0;
                byte maxVersionMinor = 0;

                string iqtProductCode = null;

                IEnumerable<string> products = MsiMethods.GetRelatedProducts(IQT_UPGRADE_CODE);

                foreach (string productCode in products)
                {
                    if (MsiMethods.IsProductInstalled(productCode))
                    {
                        versionMajor = Convert.ToByte(MsiMethods.GetProductProperty(productCode, "VersionMajor"));
                        versionMinor = Convert.ToByte(MsiMethods.GetProductProperty(productCode, "VersionMinor"));

                        if (versionMajor > maxVersionMajor || (versionMajor == maxVersionMajor && versionMinor > maxVersionMinor))
                        {
                            maxVersionMajor = versionMajor;
                            maxVersionMinor = versionMinor;
                            iqtProductCode = productCode;
                        }
                    }
                }

                if (iqtProductCode != null)
                {
                    _iqtFolder = MsiMethods.GetProductProperty(iqtProductCode, "InstallLocation");

                    try
                    {
                        //// Copy the addons folder if addons folder is present
                        string replacementDirectoryPath = Path.GetDirectoryName(new Uri(Assembly.GetExecutingAssembly().CodeBase).LocalPath);
                        // The AddOns folder is looked up beside the parent of this executable's
                        // folder and merged into the install folder. Any failure is swallowed so
                        // that a bad copy never stops the launch. When this executable runs
                        // from the install folder itself, the folder is already in place (Mono
                        // would empty a file copied onto itself).
                        replacementDirectoryPath = Directory.GetParent(replacementDirectoryPath).FullName;
                        replacementDirectoryPath = Path.Combine(replacementDirectoryPath, "AddOns");
                        if (Directory.Exists(replacementDirectoryPath) && !string.Equals(replacementDirectoryPath, Path.GetFullPath(Path.Combine(_iqtFolder, "AddOns")), StringComparison.OrdinalIgnoreCase))
                        {
                            CopyDirectory(replacementDirectoryPath, Path.Combine(_iqtFolder, "AddOns"));
                        }
                    }
                    catch
                    {
                    }
                }

                // A toolkit executable next to this utility takes precedence over the installed
                // one. Its parent folder becomes the install folder because InvokeIqt appends
                // "bin" to it. The AddOns copy above has already used the installed location.
                string currentDirectoryPath = Path.GetDirectoryName(new Uri(Assembly.GetExecutingAssembly().CodeBase).LocalPath);
                if (File.Exists(Path.Combine(currentDirectoryPath, "Agilent.IQ.IQTInvoker.exe")))
                {
                    _iqtFolder = new DirectoryInfo(currentDirectoryPath).Parent.FullName;
                    invokeInUIMode = true;
                }
                else if (string.IsNullOrEmpty(_iqtFolder))
                {
                    // Fails only when neither an installed product nor a local executable was
                    // found.
                    Trace.WriteLine(traceSwitch.TraceError, "IQT Not installed.");
                    return false;
                }

                return true;
            }
            catch (Exception ex)
            {
                Trace.WriteLine(traceSwitch.TraceError, "IQT Product path could not be retrieved.");
                Trace.WriteLine(traceSwitch.TraceError, ex.Message);
                return false;
            }
        }

        #endregion

        #region Invoke IQT Application.
        
        /// <summary>
        /// Invoke IQT Application.
        /// </summary>
        /// <returns>True if the invocation was okay, or False otherwise.</returns>
        public static bool InvokeIqt()
        {
            return InvokeIqt(new string[0]);
        }
        
        /// <summary>
        /// Invoke IQT Application.
        /// </summary>
        /// <param name="arguments">The arguments to pass.</param>
        /// <returns>True if the invocation was okay, or False otherwise.</returns>
        public static bool InvokeIqt(string[] arguments)
        {
            // Must run after InitializeIQT has set the install folder. The manifest and the
            // executable are both taken from its bin folder.
            string libPath = Path.Combine(_iqtFolder, "bin\\");
            //// The folder where assembly manifest (IQTInvoker.exe.manifest) is located.
            string manifestPath = Path.Combine(libPath, "Agilent.IQ.IQTInvoker.exe.manifest");

            ////The structure to pass which has all the activation context data.
            ACTCTX actctx = new ACTCTX();
            uint cookie = 0;

            try
            {
                // cbSize must hold the marshalled size of ACTCTX. The field order of that struct
                // must follow the native layout, since CreateActCtx reads it that way.
                actctx.cbSize = Marshal.SizeOf(typeof(ACTCTX));
                actctx.lpSource = manifestPath;
                actctx.lpAssemblyDirectory = libPath;
                // This flag makes Windows use lpAssemblyDirectory when resolving assemblies named
                // in the manifest.
                actctx.dwFlags = ACTCTX_FLAG_ASSEMBLY_DIRECTORY_VALID;

                //// Call CreateActCtx to create a new activation context
                IntPtr handle = CreateActCtx(ref actctx);

                //// Activate the activation context - this returns a cookie as a result
                //// which is used for deactivating the context later
                if (!ActivateActCtx(handle, out cookie))
                {
                    //// The activation context failed.
                    cookie = 0;
                    // The cookie was reset above so the finally block does not deactivate a
                    // context that was never activated.
                    return false;
                }

                // The toolkit runs in its own domain rooted at its bin folder, so its dependencies
                // and its .config file resolve from there rather than from this utility's folder.
                // It receives a reference to this domain as CallingDomain.
                AppDomainSetup setup = new AppDomainSetup();
                setup.ApplicationBase = Path.Combine(_iqtFolder, "bin\\");
                string assemblyPath = Path.Combine(setup.ApplicationBase, "Agilent.IQ.IQTInvoker.exe");
                setup.ConfigurationFile = assemblyPath + ".config";

                //// create a new appDomain
                AppDomain appDomain = AppDomain.CreateDomain("IQTInvokerDomain", null, setup);

                //// set a new data to be accessed by appdomains
                appDomain.SetData("CallingDomain", AppDomain.CurrentDomain);

                //// run the assembly in the appdomain
                //// Run the application that needs the newly supportive assembly paths.
                if (arguments.Length > 0)
                {
                    appDomain.ExecuteAssembly(assemblyPath, null, arguments);
                }
                else
                {
                    appDomain.ExecuteAssembly(assemblyPath);
                }

                // ExecuteAssembly has already returned here. This loop spins until
                // IsExecutionCompleted is set in this domain's data, and the activation context is
                // released only after that, in the finally block. If the value is never set, the
                // loop never ends.
                do
                {
                    //// Wait for the execution to be completed in the other domain
                } while (AppDomain.CurrentDomain.GetData("IsExecutionCompleted") == null);   

                return true; 
            }
            catch (Exception ex)
            {
                Trace.WriteLine(traceSwitch.TraceError, "Exception: " + ex.Message);
                return false;
            }
            finally
            {
                //// Finally, deactivate the context.
                if (cookie != 0)
                {
                    // Flags 0 deactivates the context identified by the cookie. The cookie is
                    // cleared only if that succeeds.
                    if (DeactivateActCtx(0, cookie))
                    {
                        cookie = 0;
                    }
                }
            }
        }
        
        #endregion

        #region Copy directory

        /// <summary>
        /// Copy directories
        /// </summary>
        /// <param name="sourceDirectory">The source directory path.</param>
        /// <param name="targetDirectory">The target directory path.</param>
        /// <returns>True if the copying was okay, or False otherwise.</returns>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        private static bool CopyDirectory(string sourceDirectory, string targetDirectory)
        {
            // Copies files and subfolders recursively, overwriting existing files. Returns false
            // when the source is missing or a step throws. A failure in one subfolder is logged
            // there but does not stop its siblings.
            try
            {
                ////// if sourceDirectory does not exist then return
                if (!Directory.Exists(sourceDirectory))
                {
                    return false;
                }

                ////// create DirectoryInfo object for sourceDirectory
                DirectoryInfo sourceDirectoryInfo = new DirectoryInfo(sourceDirectory);

                ////// If directory targetDirectory does not exist then create it.
                if (!Directory.Exists(targetDirectory))
                {
                    Directory.CreateDirectory(targetDirectory);
                }

                ////// create DirectoryInfo object for targetDirectory
                DirectoryInfo targetDirectoryInfo = new DirectoryInfo(targetDirectory);

                //// Set the attribute to normal since its readonly
                targetDirectoryInfo.Attributes = FileAttributes.Normal;

                foreach (FileInfo fileInfo in sourceDirectoryInfo.GetFiles())
                {
                    string targetPath = Path.Combine(targetDirectory, fileInfo.Name);

                    if (File.Exists(targetPath))
                    {
                        //// if attribute needs to be modified in the file the first change it.
                        FileInfo targetFileInfo = new FileInfo(targetPath);
                        // Existing targets are set to Normal first because an overwriting copy
                        // fails on a read-only destination.
                        targetFileInfo.Attributes = FileAttributes.Normal;
                    }

                    fileInfo.CopyTo(targetPath, true);
                }

                foreach (DirectoryInfo subdirectory in sourceDirectoryInfo.GetDirectories())
                {
                    //// Recursively copy the sub folders also
                    string subTargetDirectory = Path.Combine(targetDirectory, subdirectory.Name);
                    CopyDirectory(subdirectory.FullName, subTargetDirectory);
                }

                return true;
            }
            catch (Exception ex)
            {
                Trace.WriteLine(traceSwitch.TraceError, "Exception occured: " + ex.Message);
                return false;
            }
        }

        #endregion
        
        #region Properties

        /// <summary>
        /// Gets or sets the product name passed.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public string ProductName
        {
            get
            {
                return this.productName;
            }

            internal set
            {
                this.productName = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to populate all the ok files or just AUTO files.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public bool ShowOkFiles
        {
            get
            {
                return this.showOkFiles;
            }

            set
            {
                this.showOkFiles = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to automatically close IQT UI if the application is
        /// +invoked.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public bool ExitUI
        {
            get
            {
                return this.exitApplication;
            }

            set
            {
                this.exitApplication = value;
            }
        }

        /// <summary>
        /// Gets or sets the operation to perform.
        /// </summary>
        public OperationType OpType
        {
            get
            {
                return this.type;
            }

            internal set
            {
                this.type = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to ispolay no pop-ups.
        /// </summary>
        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public bool SilentMode
        {
            get
            {
                return this.silentMode;
            }

            set
            {
                this.silentMode = value;
            }
        }
        #endregion

        #region Execute operation.

        /// <summary>
        /// Execute a currently un-specified operation.
        /// </summary>
        /// <returns>True if the operation went okay, or False otherwise.</returns>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        public bool ExecuteOperation()
        {
            try
            {
                // With no product name every operation is skipped and true is still returned.
                // Otherwise the operation's own result is returned; exceptions from the
                // operations are logged and become false.
                bool result = true;
                if (!string.IsNullOrEmpty(this.productName))
                {
                    switch (this.type)
                    {
                        case OperationType.cp:
                            result = this.CopyFiles();
                            break;
                        case OperationType.ex:
                            result = this.ExecuteIqt();
                            break;
                        case OperationType.cx:
                            // ExecuteIqt runs even when CopyFiles fails, and both results count.
                            result = this.CopyFiles();
                            result = this.ExecuteIqt() && result;
                            break;
                        case OperationType.rm:
                            result = this.DeleteFiles();
                            break;
                        default:
                            //// Do not do anything.
                            break;
                    }
                }

                return result;
            }
            catch (Exception ex)
            {
                Trace.Write(traceSwitch.TraceError, ex.Message);
                Trace.Write(traceSwitch.TraceError, ex.StackTrace);
                return false;
            }
        }

        #region Execute private methods.

        /// <summary>
        /// Copy reference files to IQT's installation folder.
        /// </summary>
        /// <returns>True if the copying went okay, or False otherwise.</returns>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        private bool CopyFiles()
        {
            // Copies each reference file into IQProducts\<product> by file name only, so when two
            // sources share a name, the one copied last is kept. Missing sources are skipped and
            // collected in fileNotExist.
            try
            {
                //// Create a product specific folder under IQProducts (if not present).
                string productSpecificFolder = this.GetProductSpecificFolder();

                ////The list of files not found.
                List<string> fileNotExist = new List<string>();

                if (!Directory.Exists(productSpecificFolder))
                {
                    Directory.CreateDirectory(productSpecificFolder);
                }

                foreach (string referenceFile in this.ReferenceFiles)
                {
                    //// Check if the file exists.
                    if (File.Exists(referenceFile))
                    {
                        string targetFile = Path.Combine(productSpecificFolder, Path.GetFileName(referenceFile));

                        //// if attribute needs to be modified in the file the first change it.
                        try
                        {
                            // Clears a read-only flag left on an earlier copy so the overwrite
                            // below does not fail. When the target does not exist yet this throws
                            // and is ignored.
                            File.SetAttributes(targetFile, FileAttributes.Normal);
                        }
                        catch
                        {
                        }

                        //// Copy the file with over-write equal to "true"
                        File.Copy(referenceFile, targetFile, true);
                    }
                    else
                    {
                        //// Add to the files not found
                        fileNotExist.Add(referenceFile);
                    }
                }

                ////// if files do no not exist, them add them to the stringbuilder
                if (fileNotExist.Count > 1)
                {
                    StringBuilder sb = new StringBuilder(fileNotExist[0]);
                    for (int i = 1; i < fileNotExist.Count; i++)
                    {
                        sb.Append(", ");
                        sb.Append(fileNotExist[i]);
                    }
                }

                // The folder created above is removed again if nothing landed in it, so a run
                // where every file was missing leaves no empty product folder.
                if (Directory.GetFiles(productSpecificFolder) == null || Directory.GetFiles(productSpecificFolder).Length == 0)
                {
                    //// If empty, delete foldrer
                    if (Directory.GetDirectories(productSpecificFolder) == null || Directory.GetDirectories(productSpecificFolder).Length == 0)
                    {
                        Directory.Delete(productSpecificFolder);
                    }
                }

                return true;
            }
            catch (ArgumentException ex)
            {
                Trace.WriteLine(traceSwitch.TraceError, "The file specified doesnot exist. ");
                Trace.WriteLine(traceSwitch.TraceError, "ArgumentException: " + ex.Message);
                return false;
            }
            catch (FileNotFoundException ex)
            {
                Trace.WriteLine(traceSwitch.TraceError, "The file specified doesnot exist. ");
                Trace.WriteLine(traceSwitch.TraceError, "FileNotFoundException: " + ex.Message);
                return false;
            }
            catch (DirectoryNotFoundException ex)
            {
                Trace.WriteLine(traceSwitch.TraceError, "DirectoryNotFoundException: " + ex.Message);
                Trace.WriteLine(traceSwitch.TraceError, "The directory doesnot exist: " + Path.Combine(_iqtFolder, this.productName));
                return false;
            }
            catch (PathTooLongException ex)
            {
                Trace.WriteLine(traceSwitch.TraceError, "PathTooLongException: " + ex.Message);
                return false;
            }
            catch (Exception ex)
            {
                Trace.WriteLine(traceSwitch.TraceError, "Exception: " + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Delete reference files from IQT's installation folder.
        /// </summary>
        /// <returns>True if the deletion was okay, or False otherwise.</returns>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        private bool DeleteFiles()
        {
            //// If the product is NOT in IQT Install path, then return.
            try
            {
                // Returns false when the product folder does not exist. With no reference files
                // the whole folder is removed with its contents.
                string productSpecificFolder = this.GetProductSpecificFolder();

                if (!Directory.Exists(productSpecificFolder))
                {
                    return false;
                }

                if (this.ReferenceFiles == null || this.ReferenceFiles.Count == 0)
                {
                    Directory.Delete(productSpecificFolder, true);
                }
                else
                {
                    ////The list of files not found.
                    List<string> fileNotExist = new List<string>();

                    foreach (string referenceFile in this.ReferenceFiles)
                    {
                        ////The source file
                        string sourceFile = Path.Combine(productSpecificFolder, Path.GetFileName(referenceFile));

                        //// Check if the file exists.
                        if (File.Exists(sourceFile))
                        {
                            FileInfo sourceFileInfo = new FileInfo(sourceFile);
                            // File.Delete throws on a read-only file, so the flag is cleared
                            // first.
                            if (sourceFileInfo.IsReadOnly)
                            {
                                sourceFileInfo.IsReadOnly = false;
                            }

                            File.Delete(sourceFile);
                        }
                        else
                        {
                            //// Add to the files not found
                            fileNotExist.Add(sourceFile);
                        }
                    }

                    if (fileNotExist.Count > 1)
                    {
                        StringBuilder sb = new StringBuilder(fileNotExist[0]);
                        for (int i = 1; i < fileNotExist.Count; i++)
                        {
                            sb.Append(", ");
                            sb.Append(fileNotExist[i]);
                        }
                    }

                    // Once the folder holds no files it is removed, together with any subfolders
                    // it still has.
                    if (Directory.GetFiles(productSpecificFolder) == null || Directory.GetFiles(productSpecificFolder).Length == 0)
                    {
                        Directory.Delete(productSpecificFolder, true);
                    }                    
                }

                return true;
            }
            catch (ArgumentNullException ex)
            {
                Trace.WriteLine(traceSwitch.TraceError, "ArgumentNullException: " + ex.Message);
            }
            catch (DirectoryNotFoundException ex)
            {
                Trace.WriteLine(traceSwitch.TraceError, "The directory doesnot exist: " + Path.Combine(_iqtFolder, this.productName));
                Trace.WriteLine(traceSwitch.TraceError, "DirectoryNotFoundException: " + ex.Message);
            }
            catch (PathTooLongException ex)
            {
                Trace.WriteLine(traceSwitch.TraceError, "PathTooLongException: " + ex.Message);
            }
            catch (Exception ex)
            {
                Trace.WriteLine(traceSwitch.TraceError, "Exception: " + ex.Message);
            }

            return false;
        }

        /// <summary>
        /// Gets the product specific folder under IQProducts.
        /// </summary>
        /// <returns>The full path of the product specific folder.</returns>
        private string GetProductSpecificFolder()
        {
            // Resolves IQProducts\<product name> and throws unless the result lies strictly inside
            // IQProducts. "..\x" and rooted names resolve outside and are rejected. "." is also
            // rejected because it resolves to IQProducts itself. The trailing separator in the
            // prefix keeps a sibling such as IQProductsOld from passing. A backslash in the name
            // is taken as the separator also where it is not one (Mono), as Windows takes it.
            string productsFolder = Path.GetFullPath(Path.Combine(_iqtFolder, "IQProducts"));
            string productSpecificFolder = Path.GetFullPath(Path.Combine(productsFolder, this.productName.Replace('\\', Path.DirectorySeparatorChar)));
            string productsPrefix = productsFolder.TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;

            if (!productSpecificFolder.StartsWith(productsPrefix, StringComparison.OrdinalIgnoreCase))
            {
                throw new ArgumentException("The product name does not denote a folder under IQProducts.", "ProductName");
            }

            return productSpecificFolder;
        }

        /// <summary>
        /// Start the IQT client's UI
        /// </summary>
        /// <returns>True if the launching was okay, or False otherwise.</returns>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes")]
        private bool ExecuteIqt()
        {
            // Rebuilds the ex switches for the toolkit. The product name goes in as a single array
            // element, so a name with spaces reaches the toolkit intact.
            List<string> exeArguments = new List<string>();
            exeArguments.Add("-p:" + this.productName);
            
            if (this.showOkFiles)
            {
                exeArguments.Add("-ok");
            }

            if (this.exitApplication)
            {
                exeArguments.Add("-qt");
            }

            if (this.silentMode)
            {
                exeArguments.Add("-silent");
            }

            return InvokeIqt(exeArguments.ToArray());
        }
        #endregion

        #endregion
    }
}

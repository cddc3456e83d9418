namespace Agilent.IQ.Common {

    using System;
    using System.Collections.Generic;
    using System.Security.Permissions;
    using System.Diagnostics;
    using System.Reflection;
    using System.IO;
    using System.Security.Cryptography;
    using System.Text;
    using System.Globalization;
    using System.Linq;
    using System.Xml;
    using System.Xml.XPath;
    using System.Xml.Serialization;
    using Microsoft.Win32;
    using System.Runtime.InteropServices;
    using System.Runtime.InteropServices.ComTypes;
    using Agilent.IQ.Common.Lookups;
    using Agilent.IQ.DataTypes;

    /// <summary>
    /// Collection of library functions. Individual methods are valid only within this assembly.
    /// </summary>
    public static class Utility {

        /// <summary>
        /// Serializer instance for use when reading in reference files.
        /// </summary>
        static XmlSerializer REF_FILE_SERIALIZER;

        #region Constants for use with PatchId stuff
        const int FIRST_PATCH_ID_START = 1;
        const int FIRST_PATCH_ID_END = 40;
        const int SECOND_PATCH_ID_START = 1001;
        const int SECOND_PATCH_ID_END = 10000;
        const int FIRST_ADDON_ID_START = 41;
        const int FIRST_ADDON_ID_END = 100;
        const int SECOND_ADDON_ID_START = 10001;
        const int SECOND_ADDON_ID_END = 100000;
        #endregion

        #region Constants to calculate object hashes
        /// <summary>
        /// Seed and multiplier for the CalculateHashCode overloads. Null arguments are skipped, so
        /// CalculateHashCode(null) is 17 and (null, x) hashes the same as (x). Arithmetic wraps
        /// silently on overflow in the default unchecked context.
        /// </summary>
        const int HASH_PRIME_SEED = 17;
        const int HASH_PRIME_ADJUST = 23;
        #endregion

        #region Static methods
        /// <summary>
        /// Calculates the checksum for a particular file, as stored by vtLaunch and related applications.
        /// Checksum is actually calculated by an assembly entrypoint based upon the mappings detailed for
        /// them in Qualification Plans.
        /// </summary>
        /// <param name="fileName">file to operate upon</param>
        /// <returns>Calculated checksum (16 bit value)</returns>
        /// <exception cref="FileNotFoundException">the specified file does not exist</exception>
        /// <exception cref="UnauthorizedAccessException">the calling assembly lacks FileIOPermission</exception>
        public static ushort CalcOldChecksum(string fileName) {
            using (FileStream fs = new FileStream(fileName, FileMode.Open, FileAccess.Read)) {
                return CalcOldChecksum(fs);
            }
        }

        /// <summary>
        /// Calculates the checksum for a particular stream, as stored by vtLaunch and related applications.
        /// Checksum is actually calculated by an assembly entrypoint based upon the mappings detailed for
        /// them in Qualification Plans.
        /// </summary>
        /// <param name="stream">input stream</param>
        /// <returns>Calculated checksum (16 bit value)</returns>
        /// <exception cref="ObjectDisposedException">the specified stream has been disposed</exception>
        public static ushort CalcOldChecksum(Stream stream) {
            if (stream == null) throw new ArgumentNullException("stream");
            if (!stream.CanRead) throw new ArgumentException("must be readable", "stream");

            // The CRC starts at zero, so an empty stream or file yields 0.
            ushort crc = 0;
            // Reads one byte at a time until ReadByte returns -1; the stream is read from its
            // current position, not rewound.
            for (int b; (b = stream.ReadByte()) != -1; ) {
                crc = UpdateCrc(crc, (byte)b);
            }

            return crc;
        }

        /// <summary>
        /// Evaluates a given XPath expression against a file. The file does not need to be an XML file.
        /// </summary>
        /// <param name="fileName">file to evaluate</param>
        /// <param name="xpath">XPath expression</param>
        /// <returns>evaluated result of the XPath expression, or null</returns>
        public static object EvaluateXPath(string fileName, string xpath) {
            using (FileStream fs = File.OpenRead(fileName)) {
                return EvaluateXPath(fs, xpath);
            }
        }

        /// <summary>
        /// Evaluates a given XPath expression against a stream. The stream does not need to be an XML stream.
        /// </summary>
        /// <param name="stream">stream to evaluate</param>
        /// <param name="xpath">XPath expression</param>
        /// <returns>evaluated result of the XPath expression, or null</returns>
        public static object EvaluateXPath(Stream stream, string xpath) {
            if (stream == null) throw new ArgumentNullException("stream");
            Validate.IsNotNullOrEmpty(xpath, "xpath");

            XPathDocument doc = new XPathDocument(stream);
            return doc.CreateNavigator().Evaluate(xpath);
        }

        /// <summary>
        /// Retrieves the value of a key in an INI file.
        /// </summary>
        /// <param name="fileName">file to search</param>
        /// <param name="section">section in file to search, not including brackets</param>
        /// <param name="keyName">key name to search</param>
        /// <returns>the value of the key, or an empty string if it does not exist</returns>
        /// <exception cref="ArgumentNullException">fileName, section or keyName is null</exception>
        /// <exception cref="ArgumentException">fileName, section or keyName is an empty string, or fileName is not valid</exception>
        /// <exception cref="FileNotFoundException">the file does not exist at the time of the method call</exception>
        public static string GetIniValue(string fileName, string section, string keyName) {
            Validate.IsNotNullOrEmpty(fileName, "filename");
            if (!File.Exists(fileName)) throw new FileNotFoundException(fileName);
            Validate.IsNotNullOrEmpty(section, "section");
            Validate.IsNotNullOrEmpty(keyName, "keyName");

            string returnString;
            uint size;

            StringBuilder buffer = new StringBuilder(32);

            while (true) {
                // A null default makes a missing key come back as an empty string. The returned
                // size excludes the terminator and equals capacity minus one when the value is cut
                // off, so that size counts as too small. With capacity 32, a 31-character value
                // doubles the buffer to 64 and is read again.
                size = NativeMethods.GetPrivateProfileString(section, keyName, null, buffer, buffer.Capacity, fileName);
                if (size >= (buffer.Capacity - 1)) {
                    // the buffer was too small
                    buffer.EnsureCapacity(buffer.Capacity * 2);
                }
                else {
                    returnString = buffer.ToString();
                    break;
                }
            }

            return returnString;
        }

        /// <summary>
        /// Evaluates a path that contains variables representing applicable locations, and returns the absolute path.
        /// </summary>
        /// <param name="path">the non-absolute path.</param>
        /// <returns>the absolute path.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="path"/> is null.</exception>
        public static string ExpandPath(string path) {
            // Null and empty input both return an empty string, with no exception.
            if (string.IsNullOrEmpty(path)) return string.Empty;
            else if (path.StartsWith("<SYS>", StringComparison.OrdinalIgnoreCase)) {
                // The token matches in any case. Leading backslashes are removed because
                // Path.Combine discards the head when the tail is rooted. "<SYS>\drivers" becomes
                // the System folder plus "drivers".
                string tail = path.Remove(0, "<SYS>".Length).TrimStart('\\');
                string head = Environment.GetFolderPath(Environment.SpecialFolder.System);
                return Path.Combine(head, tail);
            }
            else if (path.StartsWith("<WINDIR>", StringComparison.OrdinalIgnoreCase)) {
                string tail = path.Remove(0, "<WINDIR>".Length).TrimStart('\\');
                // The Windows folder comes from GetWindowsPath, which prefers SystemRoot over
                // windir.
                string head = GetWindowsPath();
                return Path.Combine(head, tail);
            }
            else if (path.StartsWith("<COMMON>", StringComparison.OrdinalIgnoreCase)) {
                string tail = path.Remove(0, "<COMMON>".Length).TrimStart('\\');
                string head = Environment.GetFolderPath(Environment.SpecialFolder.CommonProgramFiles);
                return Path.Combine(head, tail);
            }
            else if (path.StartsWith("<PRGMFILES>", StringComparison.OrdinalIgnoreCase)) {
                string tail = path.Remove(0, "<PRGMFILES>".Length).TrimStart('\\');
                string head = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles);
                return Path.Combine(head, tail);
            }
            else return path;
        }

        /// <summary>
        /// Returns a lookup that can retrieve the GAC path, when queried.
        /// </summary>
        /// <param name="windirpath">string containing the path to the windows directory.</param>
        /// <returns>a lookup object, or null if the input value is null or empty, or if the result would be considered invalid.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="windirpath"/> is required but was null.</exception>
        public static IValueLookup<string> GetGACPathAsLookup(string windirpath) {
            if (windirpath == null) throw new ArgumentNullException("windirpath");

            // Returns null instead of a lookup when the folder is missing, so callers must handle
            // null.
            if (Directory.Exists(Path.Combine(windirpath, "Assembly"))) { return new FixedValue<string>(Path.Combine(windirpath, "Assembly")); }
            return null;
        }

        /// <summary>
        /// Returns a lookup that can retrieve the GAC path, when queried.
        /// </summary>
        /// <param name="windirpath">string containing the path to the windows directory.</param>
        /// <returns>a lookup object, or null if the input value is null or empty, or if the result would be considered invalid.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="windirpath"/> is required but was null.</exception>
        public static IValueLookup<string> GetDotNet4orGreaterGACPathAsLookup(string windirpath) {
            if (windirpath == null) throw new ArgumentNullException("windirpath");

            // Same as the older GAC lookup, but checks the .NET 4 assembly folder under the
            // Windows directory.
            if (Directory.Exists(Path.Combine(windirpath, "Microsoft.Net\\Assembly"))) { return new FixedValue<string>(Path.Combine(windirpath, "Microsoft.Net\\Assembly")); }
            return null;
        }

        /// <summary>
        /// Gets a <see cref="IValueLookup"/> object that can be queried to retrieve the absolute path represented by the non-absolute version.
        /// </summary>
        /// <param name="path">the non-absolute path.</param>
        /// <returns>a lookupobject.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="path"/> is null.</exception>
        public static IValueLookup<string> GetPathAsLookup(string path) {
            if (path == null) throw new ArgumentNullException("path");

            // Unlike ExpandPath, nothing is resolved here; the returned lookup resolves the folder
            // each time it is queried. WINDIR is read from the windir variable, not SystemRoot.
            if (path.StartsWith("<SYS>", StringComparison.OrdinalIgnoreCase)) {
                string tail = path.Remove(0, "<SYS>".Length).TrimStart('\\');
                return new SpecialFolderLookup(Environment.SpecialFolder.System, tail);
            }
            else if (path.StartsWith("<WINDIR>", StringComparison.OrdinalIgnoreCase)) {
                string tail = path.Remove(0, "<WINDIR>".Length).TrimStart('\\');
                return new EnvironmentVariableLookup("windir", tail);
            }
            else if (path.StartsWith("<COMMON>", StringComparison.OrdinalIgnoreCase)) {
                string tail = path.Remove(0, "<COMMON>".Length).TrimStart('\\');
                return new SpecialFolderLookup(Environment.SpecialFolder.CommonProgramFiles, tail);
            }
            else if (path.StartsWith("<PRGMFILES>", StringComparison.OrdinalIgnoreCase)) {
                string tail = path.Remove(0, "<PRGMFILES>".Length).TrimStart('\\');
                return new SpecialFolderLookup(Environment.SpecialFolder.ProgramFiles, tail);
            }
            else return new FixedValue<string>(path);
        }

        /// <summary>
        /// Gets the registry hive object for a given path.
        /// </summary>
        /// <param name="keyName">fully-qualified path to test.</param>
        /// <returns>one of the registry hive objects.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="keyName"/> is null.</exception>
        /// <exception cref="ArgumentException">the hive name is not recognized.</exception>
        public static RegistryKey GetHiveForRegistryKey(string keyName) {
            if (keyName == null) throw new ArgumentNullException("keyName");

            // The first prefix match wins, and matching ignores case.
            KeyValuePair<string, RegistryKey>[] possibleHives = new KeyValuePair<string, RegistryKey>[] {
                    new KeyValuePair<string, RegistryKey>("HKLM", Registry.LocalMachine),
                    new KeyValuePair<string, RegistryKey>("HKEY_LOCAL_MACHINE", Registry.LocalMachine),
                    new KeyValuePair<string, RegistryKey>("HKCU", Registry.CurrentUser),
                    new KeyValuePair<string, RegistryKey>("HKEY_CURRENT_USER", Registry.CurrentUser),
                    new KeyValuePair<string, RegistryKey>("HKEY_CLASSES_ROOT", Registry.ClassesRoot)
                };

            foreach (var possibility in possibleHives) {
                if (keyName.StartsWith(possibility.Key, StringComparison.OrdinalIgnoreCase)) {
                    return possibility.Value;
                }
            }

            throw new ArgumentException("Does not begin with a recognized registry hive name", "keyName");
        }

        /// <summary>
        /// Gets a registry key.
        /// </summary>
        public static RegistryKey Open64Or32bitRegistryKey(string keyName) {
            RegistryKey hive = GetHiveForRegistryKey(keyName);
            if (hive == null) return null;

            RegistryKey key = hive;
            RegistryKey result = null;

            // The 64-bit registry view is tried first, then the 32-bit view if the subkey is not
            // found there.
            if (hive == Registry.LocalMachine) {
                key = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64);
            }
            else if (hive == Registry.ClassesRoot) {
                key = RegistryKey.OpenBaseKey(RegistryHive.ClassesRoot, RegistryView.Registry64);
            }
            // The subkey is everything after the first backslash; a name with no backslash has
            // IndexOf return -1, so the whole name is used.
            String strKey = keyName.Substring(keyName.IndexOf('\\') + 1);
            result = key.OpenSubKey(strKey);

            // If not found in 64 bits, we try in 32 bits
            if (result == null) {
                if (hive == Registry.LocalMachine) {
                    key = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32);
                }
                else if (hive == Registry.ClassesRoot) {
                    key = RegistryKey.OpenBaseKey(RegistryHive.ClassesRoot, RegistryView.Registry32);
                }
                result = key.OpenSubKey(strKey);
            }

            return result;
        }


        /// <summary>
        /// Gets a registry value.
        /// </summary>
        /// <param name="keyName">full registry key to retrieve</param>
        /// <param name="valueName">value name to lookup</param>
        /// <returns>object representing the value held in the key</returns>
        public static object Get64BitOr32BitRegistryValue(string keyName, string valueName) {
            RegistryKey hive = GetHiveForRegistryKey(keyName);
            if (hive == null) return null;

            RegistryKey key = hive;
            RegistryKey result = null ;
            Object value = null;

            if (hive == Registry.LocalMachine) {
                key = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64);
            }
            else if (hive == Registry.ClassesRoot) {
                key = RegistryKey.OpenBaseKey(RegistryHive.ClassesRoot, RegistryView.Registry64);
            }
            String strKey = keyName.Substring(keyName.IndexOf('\\') + 1);
            result = key.OpenSubKey(strKey);

            // If we find in 64 bits then we return
            if (result != null){
                value = result.GetValue(valueName);

                if (value != null) {
                    return value;
                }
                else {
                    // We try in 32 bits
                    if (hive == Registry.LocalMachine) {
                        key = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32);
                    }
                    else if (hive == Registry.ClassesRoot) {
                        key = RegistryKey.OpenBaseKey(RegistryHive.ClassesRoot, RegistryView.Registry32);
                    }
                    result = key.OpenSubKey(strKey);
                    if (result != null) {
                        value = result.GetValue(valueName);
                        if (value != null){
                            return value;
                        }
                    }
                }
            }
            else{
                // We try in 32 bits
                if (hive == Registry.LocalMachine) {
                    key = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32);
                }
                else if (hive == Registry.ClassesRoot) {
                    key = RegistryKey.OpenBaseKey(RegistryHive.ClassesRoot, RegistryView.Registry32);
                }
                result = key.OpenSubKey(strKey);
                if (result != null) {
                    value = result.GetValue(valueName);
                    if (value != null) {
                        return value;
                    }
                }
            }

            // default return is null
            return value ;
        }

        /// <summary>
        /// Attempts to load a reference file and find its checksum. Only works with 1.1 files.
        /// </summary>
        /// <param name="path">path to the reference file</param>
        /// <returns>a reference file object.</returns>
        /// <exception cref="InvalidOperationException">there were errors while reading the file.</exception>
        /// <exception cref="IOException">there were errors while working with the actual file.</exception>
        public static ReferenceFileContents LoadReferenceFile(string path) {
            // The serializer is created once and reused, because building one for a type is
            // costly.
            if (REF_FILE_SERIALIZER == null) {
                REF_FILE_SERIALIZER = new XmlSerializer(typeof(ReferenceFileContents));
            }

            using (FileStream fs = File.OpenRead(path)) {
                ReferenceFileContents retVal = REF_FILE_SERIALIZER.Deserialize(fs) as ReferenceFileContents;
                if (retVal == null) return null;

                // now look for the 1.1 version comment
                fs.Seek(0, SeekOrigin.Begin);
                XmlDocument doc = new XmlDocument();
                doc.Load(fs);

                // Only comments directly under the document are checked; comments inside elements
                // are never read.
                foreach (XmlNode node in doc.ChildNodes) {
                    XmlComment commentNode = node as XmlComment;
                    if (commentNode == null) continue;

                    if (commentNode.Value.Contains("Version 1.1")) {
                        // The checksum is the second comma-separated field, parsed as hex.
                        // "Version 1.1, 1A2B" gives 0x1A2B, and a value above 0xFFFF overflows.
                        string[] commentElements = commentNode.Value.Split(',');

                        // if there's no checksum, it's okay—this is used when qualifying non-firmware components
                        if (commentElements.Length < 2) continue;

                        try {
                            // convert the found checksum into a value and assign to the reference file object
                            retVal.Checksum = Convert.ToUInt16(commentElements[1].Trim(), 16);

                            return retVal;
                        }
                        catch (ArgumentException ex) {
                            throw new FormatException("checksum was invalid", ex);
                        }
                        catch (FormatException ex) {
                            throw new FormatException("checksum was invalid", ex);
                        }
                        catch (OverflowException ex) {
                            throw new FormatException("checksum was invalid", ex);
                        }
                    }
                }

                // if we got here, the checksum wasn't filled in, so just return it as-is
                return retVal;
            }
        }

        /// <summary>
        /// Determines whether the selected file is COM-registerable for use.
        /// </summary>
        /// <param name="filePath">full file path and name to check</param>
        /// <returns>true if the file is COM-registerable, false if not</returns>
        /// <exception cref="ArgumentNullException"><paramref name="filePath"/> is null.</exception>
        public static bool IsComRegisterable(string filePath) {
            if (filePath == null) throw new ArgumentNullException("filePath");
            
            // scaffolding to prevent error dialogs from coming up for bad file paths
            if (!File.Exists(filePath)) {
                return false;
            }
            else {
                // Stops the system from showing critical-error dialogs while the library loads.
                NativeMethods.SetErrorMode(NativeMethods.SEM_FAILCRITICALERRORS);
                IntPtr pDll = NativeMethods.LoadLibrary(filePath);

                try {
                    // Probably not possible because of previous Exists call, but here just in case.
                    if (pDll == IntPtr.Zero) {
                        return false;
                    }

                    // Exporting DllGetClassObject is what marks a DLL as an in-process COM server.
                    UIntPtr procAddress = NativeMethods.GetProcAddress(pDll, "DllGetClassObject");
                    return procAddress != UIntPtr.Zero;
                }
                finally {
                    // FreeLibrary runs on every path, including when the load returned zero.
                    NativeMethods.FreeLibrary(pDll);
                }
            }
        }

        /// <summary>
        /// Determines whether a file is at least partially COM-registered for use.
        /// Note: this method no longer throws OutOfMemoryException
        /// due to incorrect handling of the primary input file.
        /// </summary>
        /// <remarks>
        /// This use of link demand on environment permission is safe because the unmanaged method being called (LoadTypeLib) does not expose unmanaged resources.  
        /// </remarks>
        [EnvironmentPermission(SecurityAction.LinkDemand, Unrestricted = true)]
        public static bool IsComRegistered(string filePath) {
            if (filePath.ToLower().EndsWith("ss70pp.dll")) {//needed by the whole firmware system so should be all ready deployed at this point
            return true;
        }

            ITypeLib pTypeLib;
            // The full path is passed so LoadTypeLib does not search other locations for the file.
            int retVal = NativeMethods.LoadTypeLib(Path.GetFullPath(filePath), out pTypeLib);
            if (retVal == NativeMethods.S_OK) {

                // test the type library
                IntPtr libAttrs;
                pTypeLib.GetLibAttr(out libAttrs);
                pTypeLib.ReleaseTLibAttr(libAttrs);
                int count = pTypeLib.GetTypeInfoCount();
                // A type library with no type infos counts as registered.
                if (count == 0) {
                    // no type info available to us
                    return true;
                }

                for (int i = 0; i < count; i++) {
                    // only one type library per file, so doesn't need to be IntPtr
                    ITypeInfo pTypeInfo;
                    pTypeLib.GetTypeInfo(i, out pTypeInfo);
                    IntPtr ppTypeAttr;
                    pTypeInfo.GetTypeAttr(out ppTypeAttr);
                    System.Runtime.InteropServices.ComTypes.TYPEATTR pTypeAttr = (System.Runtime.InteropServices.ComTypes.TYPEATTR)Marshal.PtrToStructure(ppTypeAttr, typeof(System.Runtime.InteropServices.ComTypes.TYPEATTR));
                    pTypeInfo.ReleaseTypeAttr(ppTypeAttr);

                    try {
                        // The first class whose CLSID resolves to a ProgID is enough to return
                        // true; failures are traced and the next type is tried.
                        string progId = NativeMethods.ProgIDFromCLSID(ref pTypeAttr.guid);
                        return true;
                    }
                    catch (COMException ex) {
                        // failed to find it; this is acceptable but maybe less desirable?
                        TRACE.TraceEvent(TraceEventType.Warning, 1000, "Class not registered CLSID:{0} filename:{1} error code:{2}, Message:{3} :", pTypeAttr.guid, filePath, ex.ErrorCode, ex.Message);
                        continue;
                    }

                }
            }

            // Falls back to a .tlb file with the same base name. The recursion ends because a .tlb
            // path skips this branch.
            if (!string.Equals(Path.GetExtension(filePath.ToLower()), ".tlb")) {
                // check and see if the IF registration was done
                string ifRegistration = Path.ChangeExtension(filePath, ".tlb");
                if (File.Exists(ifRegistration)) {
                    return IsComRegistered(ifRegistration);
                }
            }
            return false;
        }

        /// <summary>
        /// Determines if a file exists in the GAC
        /// </summary>
        /// <param name="processorType">File must have this processor type</param>
        /// <param name="name">file name (without extension) of the assembly</param>
        /// <param name="version">full four-dot version string of the assembly</param>
        /// <param name="culture">full culture string of the assembly (empty string for invariant culture)</param>
        /// <param name="publicKeyToken">16 hex digits, all lower case, of the public key token found in the assembly</param>
        /// <returns>true if the assembly exists in the GAC, false if not</returns>
        /// <exception cref="ArgumentNullException"><paramref name="processorType"/>, <paramref name="name"/>, <paramref name="version"/>, <paramref name="culture"/> or <paramref name="publicKeyToken"/> is null</exception>
        /// <exception cref="ArgumentException"><paramref name="processorType"/>, <paramref name="name"/>, <paramref name="version"/> or <paramref name="publicKeyToken"/> is empty</exception>
        /// <exception cref="FileNotFoundException">file does not exist in the GAC</exception>
        public static bool IsInGac(string processorType, string name, string version, string culture, string publicKeyToken) {
            return (GetLocationInGac(processorType, name, version, culture, publicKeyToken) != null);
        }

        /// <summary>
        /// Gets the absolute location of a file in the GAC.
        /// </summary>
        /// <param name="processorType">File must have this processor type</param>
        /// <param name="name">file name (without extension) of the assembly</param>
        /// <param name="version">full four-dot version string of the assembly</param>
        /// <param name="culture">full culture string of the assembly (empty string for invariant culture)</param>
        /// <param name="publicKeyToken">16 hex digits, all lower case, of the public key token found in the assembly</param>
        /// <returns>the absolute path to the file, or null</returns>
        public static string GetLocationInGac(string processorType, string name, string version, string culture, string publicKeyToken) {
            Validate.IsNotNullOrEmpty(processorType, "processorType");
            Validate.IsNotNullOrEmpty(name, "name");
            Validate.IsNotNullOrEmpty(version, "version");
            if (culture == null) throw new ArgumentNullException("culture");
            Validate.IsNotNullOrEmpty(publicKeyToken, "publicKeyToken");

            string windowsPath = GetWindowsPath();

            // Builds the pre-.NET 4 GAC layout:
            // Assembly\processor\name\version_culture_token\file.
            string fileName = string.Format("Assembly\\{0}\\{1}\\{2}_{3}_{4}\\{5}", 
                processorType, 
                Path.GetFileNameWithoutExtension(name), 
                version, 
                culture, 
                publicKeyToken, 
                name); // construct the expected GAC file name

            fileName = Path.Combine(windowsPath, fileName);
            if (File.Exists(fileName)) return fileName; // return if that file exists

            // The .NET 4 GAC uses the same layout under Microsoft.NET\assembly, with "v4.0_" in
            // front of the version folder name.
            fileName = string.Format("Microsoft.NET\\assembly\\{0}\\{1}\\v4.0_{2}_{3}_{4}\\{5}", 
                processorType, 
                Path.GetFileNameWithoutExtension(name), 
                version, 
                culture, 
                publicKeyToken, 
                name); // construct the expected GAC file name
                       // different for .NET 2.0 and .NET 4.0
            fileName = Path.Combine(windowsPath, fileName);
            if (File.Exists(fileName)) return fileName; // return if that file exists

            return null;
        }

        /// <summary>
        /// Gets the filename and location in the GAC at which an assembly would resolve to. Can be used to calculate the absolute path
        /// using %windir%.
        /// </summary>
        public static string GetGacRelativePath(Assembly assembly) {
            if (assembly == null) throw new ArgumentNullException("assembly");

            AssemblyName assemblyName = assembly.GetName();

            string cultureName;
            if (assemblyName.CultureInfo != null) cultureName = assemblyName.CultureInfo.Name;
            else cultureName = string.Empty;

            // The token bytes become lowercase hex with no dashes, so bytes {0xB7, 0x7A} give
            // "b77a", matching GAC folder names.
            return string.Format("{0}\\{1}\\{2}_{3}_{4}",
                GetProcessorTypeGacFolder(assemblyName.ProcessorArchitecture),
                assemblyName.Name,
                assemblyName.Version,
                cultureName,
                BitConverter.ToString(assemblyName.GetPublicKeyToken()).Replace("-", "").ToLowerInvariant());
        }

        /// <summary>
        /// Gets the GAC folder that corresponds to a particular ProcessorArchitecture.
        /// </summary>
        private static string GetProcessorTypeGacFolder(ProcessorArchitecture target) {
            // IA64 and Amd64 both map to GAC_64.
            switch (target) {
                case ProcessorArchitecture.MSIL:
                    return "GAC_MSIL";
                case ProcessorArchitecture.X86:
                    return "GAC_32";
                case ProcessorArchitecture.IA64:
                case ProcessorArchitecture.Amd64:
                    return "GAC_64";
                case ProcessorArchitecture.None:
                    throw new ArgumentException("cannot process ProcessorArchitecture.None", "target");
                default:
                    throw new ArgumentException("unexpected processor architecture", "target");
            }
        }

        /// <summary>
        /// Compares two Patch IDs as used by the Instrument.IO interface. Original Patch IDs range between 1-40
        /// and 1001-9999; supplemental patches can have 2-5 digit Patch IDs, and are considered 'greater than'
        /// a patch ID up to 4 digits (Patch IDs between 41-1000).
        /// </summary>
        /// <remarks>
        /// This method has no significance outside the Instrument Smart Driver and consolidates this change for
        /// both the Instrument Smart Driver and Instrument Update Utility to use.
        /// </remarks>
        /// <param name="first">first operand</param>
        /// <param name="second">second operand</param>
        /// <returns>postive integer if first is greater than second, negative integer if first is less than second, 0 if they are equal</returns>
        /// <exception cref="ArgumentException">both operands are not within the expected ranges of values.</exception>
        public static int ComparePatchId(int first, int second) {
            // Accepted inputs are 1 to 100 and 1001 to 100000, both ends inclusive; anything else
            // throws before comparing.
            if (!InRange(first, FIRST_PATCH_ID_START, FIRST_ADDON_ID_END) && !InRange(first, SECOND_PATCH_ID_START, SECOND_ADDON_ID_END)) throw new ArgumentOutOfRangeException("first", "not in expected patch id range");
            if (!InRange(second, FIRST_PATCH_ID_START, FIRST_ADDON_ID_END) && !InRange(second, SECOND_PATCH_ID_START, SECOND_ADDON_ID_END)) throw new ArgumentOutOfRangeException("second", "not in expected patch id range");

            // Values from 41 to 100 compare in reverse order among themselves and rank below every
            // other accepted value. For example, (50, 60) gives a positive result, (50, 5) gives
            // -1 and (5, 50) gives 1.
            if (InRange(first, FIRST_ADDON_ID_START, FIRST_ADDON_ID_END)) {
                if (InRange(second, FIRST_ADDON_ID_START, FIRST_ADDON_ID_END))
                    return -1 * first.CompareTo(second);        // reverse the sort

                return -1;                              // and all long-range patch numbers are still lower
            }
            else if (InRange(second, FIRST_ADDON_ID_START, FIRST_ADDON_ID_END)) {
                return 1;
            }

            // All remaining pairs use plain numeric order, so (40, 1001) is negative.
            return first.CompareTo(second);                    // all others work fine with old comparison mechanism
        }

        /// <summary>
        /// Indicates if a string is null, empty, of if it contains just whitespace.
        /// </summary>
        public static bool IsNullOrWhiteSpace(this string value) {
            // Null, empty and whitespace-only strings all return true.
            if (value != null) {
                for (int i = 0; i < value.Length; i++) {
                    if (!char.IsWhiteSpace(value[i])) return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Calls the ToString method of the supplied array of objects and returns those strings as an array.
        /// </summary>
        public static string[] ToStringArray(this object[] items) {
            if (items == null) throw new ArgumentNullException("items");
            string[] retVal = new string[items.Length];
            // Null items become empty strings, so the output never contains null.
            for (int i = 0; i < items.Length; i++) retVal[i] = (items[i] ?? string.Empty).ToString();
            return retVal;
        }

        /// <summary>
        /// Calculates a hash code for the specified object.
        /// </summary>
        public static int CalculateHashCode<T1>(T1 obj1) {
            int retVal = HASH_PRIME_SEED;
            if (obj1 != null) retVal = retVal * HASH_PRIME_ADJUST + obj1.GetHashCode();
            return retVal;
        }

        /// <summary>
        /// Calculates a hash code for all the specified objects.
        /// </summary>
        public static int CalculateHashCode<T1, T2>(T1 obj1, T2 obj2) {
            int retVal = HASH_PRIME_SEED;
            if (obj1 != null) retVal = retVal * HASH_PRIME_ADJUST + obj1.GetHashCode();
            if (obj2 != null) retVal = retVal * HASH_PRIME_ADJUST + obj2.GetHashCode();
            return retVal;
        }

        /// <summary>
        /// Calculates a hash code for all the specified objects.
        /// </summary>
        public static int CalculateHashCode<T1, T2, T3>(T1 obj1, T2 obj2, T3 obj3) {
            int retVal = HASH_PRIME_SEED;
            if (obj1 != null) retVal = retVal * HASH_PRIME_ADJUST + obj1.GetHashCode();
            if (obj2 != null) retVal = retVal * HASH_PRIME_ADJUST + obj2.GetHashCode();
            if (obj3 != null) retVal = retVal * HASH_PRIME_ADJUST + obj3.GetHashCode();
            return retVal;
        }

        /// <summary>
        /// Calculates a hash code for all the specified objects.
        /// </summary>
        public static int CalculateHashCode<T1, T2, T3, T4>(T1 obj1, T2 obj2, T3 obj3, T4 obj4) {
            int retVal = HASH_PRIME_SEED;
            if (obj1 != null) retVal = retVal * HASH_PRIME_ADJUST + obj1.GetHashCode();
            if (obj2 != null) retVal = retVal * HASH_PRIME_ADJUST + obj2.GetHashCode();
            if (obj3 != null) retVal = retVal * HASH_PRIME_ADJUST + obj3.GetHashCode();
            if (obj4 != null) retVal = retVal * HASH_PRIME_ADJUST + obj4.GetHashCode();
            return retVal;
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Calcualted a check sum
        /// </summary>
        private static ushort UpdateCrc(ushort crc, byte b) {
            byte data = b;
            ushort result = crc;

            // for each individual bit
            for (byte i = 8; i != 0; i--) {
                ushort r1 = 0;
                byte b1 = data;             // get a copy of the input byte

                // Only bit 0 of the XOR survives the mask, so each pass compares the current input
                // bit with the CRC's low bit.
                b1 ^= (byte)(result & 0xff);    // xor that with the low byte of the CRC
                b1 &= (1);                      // mask to the one byte
                if (b1 != 0) r1 = 0xA001;       // if non-zero determine a new XOR value to CRC (boolean check see http://support.microsoft.com/kb/318463)

                result >>= 1;                   // move the CRC down one bit
                result ^= r1;                   // and xor it with the potential value
                data >>= 1;                     // strip off the low bit of the input byte as we've handled it
            }

            return result;
        }
        #endregion

        /// <summary>
        /// Get the path to the Windows directory.
        /// </summary>
        public static string GetWindowsPath() {
            // SystemRoot is read first and windir only as a fallback; the call throws if both are
            // unset.
            string path = Environment.GetEnvironmentVariable("SystemRoot");
            if (path != null) return path;

            path = Environment.GetEnvironmentVariable("windir");
            if (path != null) return path;

            throw new InvalidOperationException("failed to retrieve Windows directory path");
        }
        #region Utility methods
        static bool InRange(int n, int min, int max) {
            // Both bounds are inclusive.
            return ((n >= min) && !(n > max));
        }
        #endregion
        static readonly TraceSource TRACE = new TraceSource("Utility");
    }
}

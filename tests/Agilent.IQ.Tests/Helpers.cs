/*
 * Builders and scratch resources shared by the tests. TempFolder, MsiTable and TestKey each create
 * something on disk, in the environment or in the registry and remove it on Dispose, so tests can
 * nest them in using blocks; MsiTable keeps its ini in a TempFolder of its own. Ref composes
 * reference-file XML by plain string joining. Run supplies a status callback that keeps nothing,
 * plus a fresh worker and fresh work arguments for Qualify calls.
 */
using System;
using System.ComponentModel;
using System.IO;
using Agilent.IQ.Common;

namespace Agilent.IQ.Tests
{
    /// <summary>A scratch folder that the test writes into and that is removed afterwards.</summary>
    internal sealed class TempFolder : IDisposable
    {
        public TempFolder()
        {
            // A GUID in N format, 32 hex digits without dashes, makes each folder name unique.
            Path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "iqtests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path);
        }

        public string Path { get; private set; }

        public string Write(string relativePath, string contents)
        {
            string file = System.IO.Path.Combine(Path, relativePath);
            // Creates any parent folders so nested relative paths work. The full path is returned
            // so callers can write it into ini and XML contents.
            Directory.CreateDirectory(System.IO.Path.GetDirectoryName(file));
            File.WriteAllText(file, contents);
            return file;
        }

        public void Dispose()
        {
            // An IOException, such as from a file still held open, is ignored so cleanup does not
            // fail a test. Other exceptions still escape.
            try { Directory.Delete(Path, true); } catch (IOException) { }
        }
    }

    internal static class Ref
    {
        /// <summary>A reference file: item is &lt;BASE/&gt; or a &lt;PATCH .../&gt; element.</summary>
        public static string File(string item, string productInfo, string body)
        {
            // Nothing is escaped, so callers pass ready-made XML, and folder paths go in as raw
            // text.
            return "<?xml version=\"1.0\"?>\n<PRODUCT><NAME>Test Product</NAME>" + item + productInfo + body + "</PRODUCT>";
        }

        public static string FixedProduct(string name, string version)
        {
            return "<PRODUCTINFO SOURCE=\"installer\"><PRODUCTNAME>" + name + "</PRODUCTNAME><VERSION>" + version +
                   "</VERSION><INSTALLTYPE>Full</INSTALLTYPE></PRODUCTINFO>";
        }

        public static string FixedFolder(string folder, params string[] files)
        {
            return "<VERIFYINFO FixedInstallFolder=\"true\"><INSTALLDIRNAME>" + folder + "</INSTALLDIRNAME>" + string.Concat(files) + "</VERIFYINFO>";
        }

        public static string FileEntry(string name, string version, string checksum)
        {
            return "<REFFILEDETAILS><FILENAME>" + name + "</FILENAME>" +
                   (version == null ? "" : "<VERSION>" + version + "</VERSION>") +
                   (checksum == null ? "" : "<CHECKSUM>" + checksum + "</CHECKSUM>") + "</REFFILEDETAILS>";
        }

        public static string Checksum(string file)
        {
            // X4 gives at least four uppercase hex digits, so 0xBB3D becomes BB3D, the form
            // FileEntry puts into CHECKSUM.
            return Utility.CalcOldChecksum(file).ToString("X4");
        }
    }

    internal static class Run
    {
        /// <summary>
        /// Ignores every argument, so nothing a check reports is kept.
        /// </summary>
        public static readonly IQ.LogStatusReport Status = (context, severity, setInitial, initial, increment, max, format, items) => { };

        public static BackgroundWorker Worker()
        {
            return new BackgroundWorker { WorkerSupportsCancellation = true };
        }

        public static DoWorkEventArgs Args()
        {
            return new DoWorkEventArgs(null);
        }
    }
}

namespace Agilent.IQ.Tests
{
    using System.Text;
    using Microsoft.Win32;

    /// <summary>An MSI product table for the msi stand-in, named by MSI_PRODUCTS_INI while the object lives.</summary>
    internal sealed class MsiTable : IDisposable
    {
        public const string IqtUpgradeCode = "{6DAFE8FB-0FD2-4BC8-914F-6DB9F9CE40DF}";
        private readonly TempFolder _folder = new TempFolder();
        private readonly StringBuilder _text = new StringBuilder();

        /// <summary>
        /// Each call appends a section, rewrites the whole file and points MSI_PRODUCTS_INI at it
        /// again, so a table can gain products mid-test. Returning this allows chaining inside a
        /// using statement.
        /// </summary>
        public MsiTable Product(string productCode, params string[] keyValues)
        {
            _text.AppendLine("[" + productCode + "]");
            foreach (var keyValue in keyValues) _text.AppendLine(keyValue);
            Environment.SetEnvironmentVariable("MSI_PRODUCTS_INI", _folder.Write("msi.ini", _text.ToString()));
            return this;
        }

        public void Dispose()
        {
            // Clears the variable before the folder is removed, so it no longer names the deleted
            // file.
            Environment.SetEnvironmentVariable("MSI_PRODUCTS_INI", null);
            _folder.Dispose();
        }
    }

    /// <summary>A key under HKEY_LOCAL_MACHINE\SOFTWARE\IQTests that is deleted afterwards.</summary>
    internal sealed class TestKey : IDisposable
    {
        public TestKey()
        {
            SubKey = @"SOFTWARE\IQTests\" + Guid.NewGuid().ToString("N");
            // The handle is closed at once, but the key itself stays until Dispose.
            Registry.LocalMachine.CreateSubKey(SubKey).Dispose();
        }

        public string SubKey { get; private set; }

        public void Dispose()
        {
            // Passing false means a key that is already gone is not an error, as when a test
            // deletes the tree itself.
            Registry.LocalMachine.DeleteSubKeyTree(SubKey, false);
        }
    }
}

/*
 * Declares the Windows Installer and Win32 activation-context entry points used by this utility,
 * along with the error codes, enums and struct they exchange. MsiEnumRelatedProducts is called
 * with an index that rises from zero until it returns ERROR_NO_MORE_ITEMS. MsiGetProductInfo takes
 * a buffer length in characters that is updated on return. CreateActCtx yields a handle that
 * ActivateActCtx turns into a cookie, and DeactivateActCtx later consumes that cookie.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;
using System.Diagnostics.CodeAnalysis;

namespace Agilent.Utils.IQTUtility
{
    internal static class NativeMethods
    {
        #region Constants

        /// <summary>
        /// Win32 error codes that are compared against the int results of the msi.dll imports
        /// below.
        /// </summary>
        public const int ERROR_SUCCESS = 0;
        public const int ERROR_NOT_ENOUGH_MEMORY = 8;
        public const int ERROR_NO_MORE_ITEMS = 259;
        public const int ERROR_INVALID_PARAMETER = 87;
        public const int ERROR_BAD_CONFIGURATION = 1610;
        public const int ERROR_UNKNOWN_PRODUCT = 1605;
        public const int ERROR_UNKNOWN_PROPERTY = 1608;
        /// <summary>
        /// MsiGetProductInfo returns this when the buffer is too small. buffLen then holds the
        /// required length without the terminator, so the buffer needs that length plus one before
        /// the retry.
        /// </summary>
        public const int ERROR_MORE_DATA = 234;

        /// <summary>
        /// Failure value of CreateActCtx, whose IntPtr result must be converted to compare against
        /// this Int32.
        /// </summary>
        public const Int32 INVALID_HANDLE_VALUE = -1;
        #endregion Constants

        #region Native Structs/Enums

        /// <summary>
        /// Return type of MsiQueryProductState. ADVERTISED and REMOVED share the value 1, so a
        /// switch cannot list both, and converting 1 back to a name gives only one of them.
        /// </summary>
        public enum INSTALLSTATE : int
        {
            INSTALLSTATE_NOTUSED =    -7,   // component disabled

            INSTALLSTATE_BADCONFIG =  -6,   // configuration data corrupt
            INSTALLSTATE_INCOMPLETE = -5,   // installation suspended or in progress
            INSTALLSTATE_SOURCEABSENT=-4,   // run from source, source is unavailable
            INSTALLSTATE_MOREDATA =   -3,   // return buffer overflow
            INSTALLSTATE_INVALIDARG = -2,   // invalid function argument
            INSTALLSTATE_UNKNOWN =    -1,   // unrecognized product or feature
            INSTALLSTATE_BROKEN =      0,   // broken
            INSTALLSTATE_ADVERTISED =  1,   // advertised feature
            INSTALLSTATE_REMOVED =     1,   // component being removed (action state, not settable)
            INSTALLSTATE_ABSENT =      2,   // uninstalled (or action state absent but clients remain)
            INSTALLSTATE_LOCAL =       3,   // installed on local drive
            INSTALLSTATE_SOURCE =      4,   // run from source, CD or net
            INSTALLSTATE_DEFAULT =     5,   // use default, local or source
        }

        /// <summary>
        /// cbSize must be set, for example to Marshal.SizeOf of this struct, before CreateActCtx.
        /// Because of CharSet.Unicode, the LPTStr strings marshal as UTF-16.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct ACTCTX
        {
            public Int32 cbSize;
            public ActCtxFlags dwFlags;
            [MarshalAs(UnmanagedType.LPTStr)]
            public string lpSource;
            public ProcessorType wProcessorArchitecture;
            public UInt16 wLangId;
            [MarshalAs(UnmanagedType.LPTStr)]
            public string lpAssemblyDirectory;
            [MarshalAs(UnmanagedType.LPTStr)]
            public string lpResourceName;
            [MarshalAs(UnmanagedType.LPTStr)]
            public string lpApplicationName;
        }

        /// <summary>
        /// Bits that tell CreateActCtx which optional ACTCTX fields to read. For example,
        /// AssemblyDirValid | ResourceNameValid gives 0x00C.
        /// </summary>
        [Flags]
        public enum ActCtxFlags : uint
        {
            ProcessorArchitectureValid = 0x001,
            LangIdValid = 0x002,
            AssemblyDirValid = 0x004,
            ResourceNameValid = 0x008,
            SetProcessDefault = 0x010,
            ApplicationNameValid = 0x020,
            HModuleValid = 0x080
        }

        /// <summary>
        /// Backed by ushort so that it matches the 16-bit wProcessorArchitecture field.
        /// </summary>
        public enum ProcessorType : ushort
        {
            Intel386 = 386,
            Intel486 = 486,
            Pentium = 586,
            IA64 = 2200,
            AmdX8664 = 8664
        }
        #endregion Native Structs/Enums

        #region DLL Imports

        // Product detection API's
        [DllImport("msi.dll", CharSet = CharSet.Unicode)]
        public static extern int MsiEnumRelatedProducts(
            string lpUpgradeCode,
            uint dwReserved,
            uint lProductIndex,
            StringBuilder lpProductBuf);

        /// <summary>
        /// buffLen is in characters, both going in and coming out.
        /// </summary>
        [DllImport("msi.dll", CharSet = CharSet.Unicode)]
        public static extern int MsiGetProductInfo(string product, string property, StringBuilder buff, ref int buffLen);

        /// <summary>
        /// No CharSet is given here, so the product string marshals as ANSI.
        /// </summary>
        [DllImport("msi.dll", SetLastError = true)]
        public static extern INSTALLSTATE MsiQueryProductState(string product);

        // Side-by-side Assembly APIs
        [DllImport("Kernel32.dll", SetLastError = true)]
        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static extern IntPtr CreateActCtx(ref ACTCTX actctx);

        /// <summary>
        /// The cookie written here must be passed to DeactivateActCtx to undo this activation.
        /// </summary>
        [DllImport("Kernel32.dll", SetLastError = true)]
        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static extern bool ActivateActCtx(IntPtr hActCtx, out UInt32 lpCookie);
        
        /// <summary>
        /// The cookie passed here must come from the matching ActivateActCtx call.
        /// </summary>
        [DllImport("Kernel32.dll", SetLastError = true)]
        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        public static extern bool DeactivateActCtx(UInt32 dwFlags, UInt32 lpCookie);
        #endregion
    }
}

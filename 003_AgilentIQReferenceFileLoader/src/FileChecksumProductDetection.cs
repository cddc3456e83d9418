using System;
using System.IO;
using Agilent.IQ.Common;
using Agilent.IQ.Common.Lookups;

namespace Agilent.IQ.ReferenceFileLoader
{
	/// <summary>
	/// Detects the installed version of a product by the existence and checksum of a file
	/// </summary>
	/// <remarks>This class effectively abstracts the concept of a row from the ref file section
	/// -- which is defined as a class tag, a file path lookup tag, and a boolean (or bool-like) value
	/// for whether the file should exist or not.  Some sections allow this boolean value to be specified with
	/// strings ("True", "False", "Y", "N"), while others allow only numbers (1, 0, -1).</remarks>
	public class FileChecksumProductDetection : IProductSearchItem
	{
		/// <summary></summary>
		/// <param name="pathLookup">lookup for the path to the file to check</param>
		/// <param name="shouldExist">whether or not the file should exist</param>
		/// <param name="checksum">the checksum of the file</param>
		public FileChecksumProductDetection(IValueLookup<string> pathLookup, bool shouldExist, string checksum)
		{
			// Null checksum is accepted here and converts to 0 when parsed as hex.
			if (pathLookup == null) throw new ArgumentNullException("pathLookup");

			PathLookup = pathLookup;
			FileShouldExist = shouldExist;
			FileChecksum = checksum;
		}
		#region IProductSearchItem Implementation
		/// <summary>
		/// Checks if the file table item represents an installed product or not
		/// </summary>
		/// <returns></returns>
		public bool ProductIsInstalled()
		{
			bool installed = false;
			string filePath = PathLookup.GetValue();

			// Only a present file with a matching checksum counts as installed; a missing file
			// returns false regardless of the expected presence.
			if (File.Exists(filePath))
			{
				// The path is looked up a second time here rather than reusing filePath, so a
				// lookup that can change between calls may checksum a different file than was
				// tested.
				ushort fileChecksum = Utility.CalcOldChecksum(PathLookup.GetValue());
				// The stored checksum is parsed as base-16, so "1A2F" becomes 6703; a value above
				// FFFF or with non-hex characters throws here instead of returning false.
				ushort checksumFromRefFile = Convert.ToUInt16(FileChecksum, 16);

				if (fileChecksum == checksumFromRefFile)
				{
					installed = true;
				}
			}

			return installed;
		}

		/// <summary>
		/// Provides a description of the file table item for debugging
		/// </summary>
		/// <returns></returns>
		public override string ToString()
		{
			return string.Format("Check if file '{0}' {1}", PathLookup.ToString(), FileShouldExist ? "exists" : "does not exist");
		}
		#endregion
		#region Properties
		/// <summary>
		/// The lookup result for the path to the file
		/// </summary>
		public IValueLookup<string> PathLookup
		{
			get;
			private set;
		}

		/// <remarks>it's actually a bool like thing, could be number or string depending on the field</remarks>
		public bool FileShouldExist
		{
			get;
			private set;
		}

		public string FileChecksum
		{
			get;
			private set;
		}
		#endregion
	}
}

/*
 * Keeps the values that describe one patch key: a product search item, three name strings, and a
 * key node, value name and bit position. All of them are read-only after construction. The
 * constructor checks its inputs before storing anything, and the bit-position setter enforces its
 * own range.
 */
using System;
using Agilent.IQ.Common;

namespace Agilent.IQ.ReferenceFileLoader
{
	public class PatchKeyInfo
	{
		public PatchKeyInfo(IProductSearchItem patchSearch, string patchNameNode, string patchNameValueName, string patchNameValue, string patchKeyNode, string patchKeyValueName, int patchKeyBitPos)
		{
			if (patchSearch == null)
				throw new ArgumentNullException("patchSearch");

			Validate.IsNotNullOrEmpty(patchNameNode, "patchNameNode");
			Validate.IsNotNullOrEmpty(patchNameValueName, "patchNameValueName");
			Validate.IsNotNullOrEmpty(patchNameValue, "patchNameValue");
			Validate.IsNotNullOrEmpty(patchKeyNode, "patchKeyNode");
			Validate.IsNotNullOrEmpty(patchKeyValueName, "patchKeyValueName");

			PatchSearch = patchSearch;
			PatchNameNode = patchNameNode;
			PatchNameValueName = patchNameValueName;
			PatchNameValue = patchNameValue;
			PatchKeyNode = patchKeyNode;
			PatchKeyValueName = patchKeyValueName;
			PatchKeyBitPosition = patchKeyBitPos;
		}

		public override string ToString()
		{
			// The pieces are joined without a separator; for example, node 'N\' and value name 'V'
			// at position 3 give 'N\V - 3'.
			return PatchKeyNode + PatchKeyValueName + " - " + PatchKeyBitPosition;
		}

		#region Properties
		public IProductSearchItem PatchSearch			{ get; private set; }
		
		public string PatchNameNode						{ get; private set; }
		public string PatchNameValueName				{ get; private set; }
		public string PatchNameValue					{ get; private set; }
		
		public string PatchKeyNode						{ get; private set; }
		public string PatchKeyValueName					{ get; private set; }
		public int PatchKeyBitPosition
		{
			get { return _patchKeyBitPos; }
			private set
			{
				// Example: 1 and 100 are accepted, while 0 or 101 throws
				// ArgumentOutOfRangeException out of the constructor, so no object is created.
				if (value < 1 || value > 100)
					throw new ArgumentOutOfRangeException("value", "must be a number from 1-100");

				_patchKeyBitPos = value;
			}
		}
		#endregion
		private int _patchKeyBitPos;
	}
}

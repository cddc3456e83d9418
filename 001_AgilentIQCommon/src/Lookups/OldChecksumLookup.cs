namespace Agilent.IQ.Common.Lookups
{
    using System;

    /// <summary>
    /// Adapts Utility.CalcOldChecksum to the per-file lookup interface; the result is 16-bit.
    /// </summary>
    public class OldChecksumLookup : IFileValueLookup<UInt16>
    {
    	public ushort GetValue(string fileName)
    	{
    		return Utility.CalcOldChecksum(fileName);
    	}
    }
}

namespace Agilent.IQ.Common.Lookups
{
    using System;

    public class FileLengthLookup : IFileValueLookup<Int64>
    {
    	public Int64 GetValue(string fileName)
    	{
    		System.IO.FileInfo fileInfo = new System.IO.FileInfo(fileName);
    		// FileInfo.Length throws FileNotFoundException when the file does not exist.
    		return fileInfo.Length;
    	}
    }
}

namespace Agilent.IQ.Common.Lookups
{
    using System;
    using System.Security.Permissions;

    /// <summary>
    /// Get file version information using System.Diagnostics.FileVersionInfo.GetVersionInfo()
    /// </summary>
    public class FileVersionLookup : IFileValueLookup<string>
    {
    	[EnvironmentPermission(SecurityAction.LinkDemand, Unrestricted = true)]
    	public string GetValue(string fileName)
    	{
    		string majorPart, minorPart, buildPart, privatePart;
    
    		// Uses the file version fields, not the product version, joined as
    		// major.minor.build.private, e.g. 6.1.0.345. A file without a version resource yields
    		// 0.0.0.0.
    		majorPart = Convert.ToString(System.Diagnostics.FileVersionInfo.GetVersionInfo(fileName).FileMajorPart);
    		minorPart = Convert.ToString(System.Diagnostics.FileVersionInfo.GetVersionInfo(fileName).FileMinorPart);
    		buildPart = Convert.ToString(System.Diagnostics.FileVersionInfo.GetVersionInfo(fileName).FileBuildPart);
    		privatePart = Convert.ToString(System.Diagnostics.FileVersionInfo.GetVersionInfo(fileName).FilePrivatePart);
    		string fileVersion = majorPart + "." + minorPart + "." + buildPart + "." + privatePart;
    
    		return fileVersion;
    	}
    }
}

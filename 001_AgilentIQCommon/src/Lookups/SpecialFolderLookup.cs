namespace Agilent.IQ.Common.Lookups
{
    using System;
    using System.IO;

    public class SpecialFolderLookup : IValueLookup<string>
    {
    	public SpecialFolderLookup(Environment.SpecialFolder specialFolder)
    		: this(specialFolder, "")
    	{
    	}
    
    	public SpecialFolderLookup(Environment.SpecialFolder specialFolder, string relativePath)
    	{
    		RelativePath = relativePath ?? "";
    		SpecialFolder = specialFolder;
    	}
    
    	public Environment.SpecialFolder SpecialFolder { get;  private set; }
    	public string RelativePath { get;  private set; }
    
    	public string GetValue()
    	{
    		var ret = System.IO.Path.Combine(
    			Environment.GetFolderPath(SpecialFolder),
    			RelativePath);
    
    		if (!Directory.Exists(ret))
    		{
    			return null;
    		}
    
    		return ret;
    	}
    
    	public sealed override bool Equals(object obj)
    	{
    		var other = obj as SpecialFolderLookup;
    		if (other == null)
    		{
    			return false;
    		}
    
    		return (other.SpecialFolder == SpecialFolder) &&
    			   string.Equals(other.RelativePath, RelativePath, StringComparison.OrdinalIgnoreCase);
    	}
    
    	public sealed override int GetHashCode()
    	{
    		return Utility.CalculateHashCode(SpecialFolder, RelativePath);
    	}
    
    	public override string ToString()
    	{
    		return this.SpecialFolder.ToString();
    	}
    }
}

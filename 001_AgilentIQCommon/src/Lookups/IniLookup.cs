namespace Agilent.IQ.Common.Lookups
{
    using System;

    /// <summary>
    /// Binds one ini file path to an IniFileLookup so the pair acts as a plain IValueLookup.
    /// </summary>
    public class IniLookup : IValueLookup<string>
    {
    	public IniLookup(string absolutePath, string section, string valueName)
    		: this(absolutePath, section, valueName, 0)
    	{
    	}
    
    	/// <summary>
    	/// Section, value name and trimEnd are checked inside IniFileLookup.
    	/// </summary>
    	public IniLookup(string absolutePath, string section, string valueName, int trimEnd)
    	{
    		FilePath = absolutePath;
    		Lookup = new IniFileLookup(section, valueName, trimEnd);
    	}
    
    	private IFileValueLookup<string> Lookup { get; set; }
    	public string FilePath { get;  private set; }
    
    	public string GetValue()
    	{
    		return Lookup.GetValue(FilePath);
    	}
    
    	public sealed override bool Equals(object obj)
    	{
    		var other = obj as IniLookup;
    		if (other == null)
    		{
    			return false;
    		}
    
    		// Paths compare ignoring case; the section and value part compares through
    		// IniFileLookup.Equals.
    		return (0 == String.Compare(FilePath, other.FilePath, StringComparison.OrdinalIgnoreCase)) &&
    			   Lookup.Equals(other.Lookup);
    	}
    
    	public sealed override int GetHashCode()
    	{
    		return Utility.CalculateHashCode(Lookup, FilePath);
    	}
    
    	public override string ToString()
    	{
    		return string.Format("{0}: {1}", FilePath, Lookup.ToString());
    	}
    }
}

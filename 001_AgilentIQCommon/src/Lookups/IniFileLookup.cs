namespace Agilent.IQ.Common.Lookups
{
    using System;

    public class IniFileLookup : IFileValueLookup<string>
    {
    	public IniFileLookup(string section, string valueName)
    		: this(section, valueName, 0)
    	{
    	}
    
    	public IniFileLookup(string section, string valueName, int trimEnd)
    	{
    		Validate.IsNotNullOrEmpty(section, "section");
    		Validate.IsNotNullOrEmpty(valueName, "valueName");
    
    		// A negative count would ask Substring for more characters than the value holds.
    		if (trimEnd < 0)
    		{
    			throw new ArgumentException("must be non-negative", "trimEnd");
    		}
    
    		SectionName = section;
    		ValueName = valueName;
    		TrimEnd = trimEnd;
    	}
    
    	public string SectionName { get;  private set; }
    	public string ValueName { get;  private set; }
    	public int TrimEnd { get;  private set; }
    
    	public string GetValue(string fileName)
    	{
    		string value = Utility.GetIniValue(fileName, SectionName, ValueName);
    		// TrimEnd drops that many trailing characters, e.g. "C:\App\bin" with TrimEnd 4 gives
    		// "C:\App". A TrimEnd longer than the value makes Substring throw
    		// ArgumentOutOfRangeException.
    		return TrimEnd == 0 ? value : value.Substring(0, value.Length - TrimEnd);
    	}
    
    	public sealed override bool Equals(object obj)
    	{
    		var other = obj as IniFileLookup;
    		if (other == null)
    		{
    			return false;
    		}
    
    		// Section and value names compare ignoring case. The file is not part of identity,
    		// since GetValue receives it.
    		return (0 == String.Compare(SectionName, other.SectionName, StringComparison.OrdinalIgnoreCase)) &&
    			   (0 == String.Compare(ValueName, other.ValueName, StringComparison.OrdinalIgnoreCase)) &&
    			   (TrimEnd == other.TrimEnd);
    	}
    
    	public sealed override int GetHashCode()
    	{
    		return Utility.CalculateHashCode(SectionName, ValueName, TrimEnd);
    	}
    
    	public override string ToString()
    	{
    		return string.Format("[{0}]{1}", SectionName, this.ValueName);
    	}
    }
}

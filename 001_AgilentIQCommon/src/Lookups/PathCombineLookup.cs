namespace Agilent.IQ.Common.Lookups
{
    using System;

    public class PathCombineLookup : IValueLookup<string>
    {
    	public PathCombineLookup(IValueLookup<string> lookup, string relative)
    	{
    		if (lookup == null) throw new ArgumentNullException("lookup");
    		if (relative == null) throw new ArgumentNullException("relative");
    		// Bad characters fail here at construction rather than on every GetValue.
    		if (relative.IndexOfAny(System.IO.Path.GetInvalidPathChars()) >= 0)
    		{
    			throw new ArgumentException("contains invalid path characters", "relative");
    		}
    
    		RootLookup = lookup;
    		RelativePath = relative;
    	}
    
    	public IValueLookup<string> RootLookup { get;  private set; }
    	public string RelativePath { get;  private set; }
    
    	public string GetValue()
    	{
    		// The root is looked up again on every call. A rooted RelativePath wins, e.g. "C:\App"
    		// with "D:\x" gives "D:\x".
    		return System.IO.Path.Combine(RootLookup.GetValue(), RelativePath);
    	}
    
    	public sealed override bool Equals(object obj)
    	{
    		var other = obj as PathCombineLookup;
    		if (other == null)
    		{
    			return false;
    		}
    
    		return RootLookup.Equals(other.RootLookup) &&
    			   (0 == String.Compare(RelativePath, other.RelativePath, StringComparison.OrdinalIgnoreCase)); 
    	}
    
    	public sealed override int GetHashCode()
    	{
    		return Utility.CalculateHashCode(RootLookup, RelativePath);
    	}
    
    	public override string ToString()
    	{
    		// Renders as "root" + "relative", e.g. "C:\App" + "bin".
    		return @"""" + RootLookup.ToString() + @""" + """ + RelativePath + @""""; 
    	}
    }
}

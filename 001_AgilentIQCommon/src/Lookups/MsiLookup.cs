namespace Agilent.IQ.Common.Lookups
{
    using System;

    /// <summary>
    /// Reads one installer property of an installed product each time GetValue runs.
    /// </summary>
    public class MsiLookup : IValueLookup<string>
    {
    	public MsiLookup(string productCode, string property)
    	{
    		Validate.IsNotNullOrEmpty(productCode, "productCode");
    		Validate.IsNotNullOrEmpty(property, "property");
    
    		ProductCode = productCode;
    		Property = property;
    	}
    
    	public string ProductCode { get;  private set; }
    	public string Property { get;  private set; }
    
    	public string GetValue()
    	{
    		return MsiMethods.GetProductProperty(ProductCode, Property);
    	}
    
    	public sealed override bool Equals(object obj)
    	{
    		var other = obj as MsiLookup;
    		if (other == null)
    		{
    			return false;
    		}
    
    		// Product codes and property names compare ignoring case, so a product code GUID
    		// written in upper or lower case counts as the same lookup.
    		return (0 == String.Compare(ProductCode, other.ProductCode, StringComparison.OrdinalIgnoreCase)) &&
    			   (0 == String.Compare(Property, other.Property, StringComparison.OrdinalIgnoreCase)); 
    	}
    
    	public sealed override int GetHashCode()
    	{
    		return Utility.CalculateHashCode(ProductCode, Property);
    	}
    
    	public override string ToString()
    	{
    		return string.Format("{0} - {1}", ProductCode, Property);
    	}
    }
}

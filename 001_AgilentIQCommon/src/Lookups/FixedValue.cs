namespace Agilent.IQ.Common.Lookups
{
    using System;

    /// <summary>
    /// Wraps a constant so it can stand wherever a lookup is expected.
    /// </summary>
    public sealed class FixedValue<T> : IValueLookup<T>
    {
    	public FixedValue(T value)
    	{
    		Value = value;
    	}
    
    	public T GetValue()
    	{
    		return Value;
    	}
    
    	/// <summary>
    	/// "(null)" keeps a null value visible in log and display text.
    	/// </summary>
    	public sealed override string ToString()
    	{
    		return Value != null ? Value.ToString() : "(null)";
    	}
    
    	public sealed override bool Equals(object obj)
    	{
    		var other = obj as FixedValue<T>;
    		if (other == null)
    		{
    			return false;
    		}
    
    		// Two null values count as equal; a null value never equals a non-null one.
    		if (Value == null)
    		{
    			return other.Value == null;
    		}
    
    		return Value.Equals(other.Value);
    	}
    
    	public sealed override int GetHashCode()
    	{
    		return Utility.CalculateHashCode(Value);
    	}
    
    	public static explicit operator FixedValue<T>(T value)
    	{
    		return new FixedValue<T>(value);
    	}
    
    	public static explicit operator T(FixedValue<T> fixedValue)
    	{
    		if (fixedValue == null) throw  new ArgumentNullException("fixedValue");
    		return fixedValue.Value;
    	}
    
    	private T Value { get; set; }
    }
}

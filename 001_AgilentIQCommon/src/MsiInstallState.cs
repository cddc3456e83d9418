namespace Agilent.IQ.Common
{
    public enum MsiInstallState
    {
    	NotUsed = -7,
    
    	/// <summary>
    	/// Invalid configuration data for the feature
    	/// </summary>
    	BadConfig = -6,
    
    	/// <summary>
    	/// Component or parent component is not properly registered
    	/// </summary>
    	Incomplete = -5,
    
    	/// <summary>
    	/// Source file or files could not be accessed
    	/// </summary>
    	SourceAbsent = -4,
    
    	/// <summary>
    	/// Additional data is required to define the state of the feature
    	/// </summary>
    	MoreData = -3,
    
    	/// <summary>
    	/// Invalid function argument supplied by caller
    	/// </summary>
    	InvalidArg = -2,
    
    	/// <summary>
    	/// Feature state is not known or an unsupported value is returned
    	/// </summary>
    	Unknown = -1,
    
    	Broken = 0,
    
    	/// <summary>
    	/// Feature is not installed and will be advertised on first use
    	/// </summary>
    	Advertised = 1,
    
    	/// <summary>
    	/// Feature is not available for use
    	/// </summary>
    	Absent = 2,
    
    	/// <summary>
    	/// Feature is locally installed, this is the preferred state for best performance
    	/// </summary>
    	Local = 3,
    
    	/// <summary>
    	/// Feature is available to be used, but must be accessed at the source(network)
    	/// </summary>
    	Source = 4,
    
    	Default = 5,
    }
}

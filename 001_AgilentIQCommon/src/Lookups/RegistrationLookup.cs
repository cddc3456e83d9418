namespace Agilent.IQ.Common.Lookups
{
    using System.IO;

    public class RegistrationLookup : IFileValueLookup<bool>
    {
    	public bool GetValue(string fileName)
    	{
    		// Until the important .exe files we need to validate get added to the CSR directories by default, we must assume 
    		// that the service manager (ssm.exe) is always registered and return true always.
    		if (string.Equals(Path.GetExtension(fileName).ToLower(), ".exe")) return true;
    
    		return Utility.IsComRegistered(fileName);
    	}
    }
}

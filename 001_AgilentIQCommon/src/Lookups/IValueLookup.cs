namespace Agilent.IQ.Common.Lookups
{
    /// <summary>
    /// Finds a value (a product name, a version, a folder) each time it is asked.
    /// </summary>
    public interface IValueLookup<T>
    {
        T GetValue();
    }

    /// <summary>
    /// Finds a value that belongs to a given file, such as its version or checksum.
    /// </summary>
    public interface IFileValueLookup<T>
    {
        T GetValue(string fileName);
    }
}

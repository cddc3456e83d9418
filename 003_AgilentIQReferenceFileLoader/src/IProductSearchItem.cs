namespace Agilent.IQ.ReferenceFileLoader
{
    /// <summary>
    /// Defines an object that can check for the presence of a product
    /// on a user's computer.
    /// </summary>
    public interface IProductSearchItem
    {
        /// <summary>
        /// Returns true if the product is installed.
        /// </summary>
        bool ProductIsInstalled();
    }
}

/*
 * Holds Product items; SfvDetectedSoftwareInfo appends to it through AddProduct, which rejects
 * null.
 */
using System.Collections.ObjectModel;

namespace Agilent.IQ.ReferenceFileLoader
{
    public class ProductCollection : Collection<Product>
    {
    }
}

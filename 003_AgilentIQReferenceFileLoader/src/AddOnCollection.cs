/*
 * A Collection<ManifestPatchInfo> subclass with no members beyond the base list.
 */
using System.Collections.ObjectModel;
using Agilent.IQ.QualificationLogic;

namespace Agilent.IQ.ReferenceFileLoader
{
    public class AddOnCollection : Collection<ManifestPatchInfo>
    {
    }
}

/*
 * Holds ManifestPatchInfo items; Product adds to it through its AddPatch method.
 */
using System.Collections.ObjectModel;
using Agilent.IQ.QualificationLogic;

namespace Agilent.IQ.ReferenceFileLoader
{
    public class PatchCollection : Collection<ManifestPatchInfo>
    {
    }
}

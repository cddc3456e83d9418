using System;

#if CODE_CONVENTION
using System.Diagnostics.CodeAnalysis;
#endif

namespace Agilent.IQ.QualificationLogic
{
    public sealed class ManifestPatchInfo
    {
        public ManifestPatchInfo(string name, string version, int patchId)
        {
            Common.Validate.IsNotNullOrEmpty(name, "name");
            Common.Validate.IsNotNullOrEmpty(name, "version");
            PatchId = patchId;
            Name = name;
            Version = version;
        }

        public int PatchId { get; private set; }
        public string Name { get; private set; }
        public string Version { get; private set; }
    }
}

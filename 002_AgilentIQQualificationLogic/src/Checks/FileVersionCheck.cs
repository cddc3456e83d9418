/*
 * Supplies the shared lookup-check base with a file-version lookup and the expected version
 * string, and gives the check its description text.
 */
using Agilent.IQ.Common.Lookups;
using Agilent.IQ.QualificationLogic.Results;


namespace Agilent.IQ.QualificationLogic.Checks
{
    public sealed class FileVersionCheck : FileValueLookupCheck<string>
    {
        public FileVersionCheck(string expected) : base(new FileVersionLookup(), expected) { }

        public override string Description
        {
            get { return Strings.FileVersionCheckDescription; }
        }
    }
}

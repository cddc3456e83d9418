/*
 * Supplies the shared lookup-check base with a file-length lookup and the expected length in
 * bytes, and gives the check its description text.
 */
using Agilent.IQ.Common.Lookups;
using Agilent.IQ.Common;
using Agilent.IQ.QualificationLogic.Results;


namespace Agilent.IQ.QualificationLogic.Checks
{
    public sealed class FileLengthCheck : FileValueLookupCheck<long>
    {
        public FileLengthCheck(long expected) : base(new FileLengthLookup(), expected) { }

        public override string Description
        {
            get { return Strings.FileLengthCheckDescription; }
        }
    }
}

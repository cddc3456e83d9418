/*
 * Hands the shared lookup-check base a checksum lookup with a ushort (16-bit) result and the
 * expected value, plus the check's description text.
 */
using Agilent.IQ.Common.Lookups;
using Agilent.IQ.QualificationLogic.Results;


namespace Agilent.IQ.QualificationLogic.Checks
{
    public sealed class OldChecksumCheck : FileValueLookupCheck<ushort>
    {
        public OldChecksumCheck(ushort expected) : base(new OldChecksumLookup(), expected) { }

        public override string Description
        {
            get { return Strings.OldChecksumCheckDescription; }
        }
    }
}

/*
 * Wires a registration lookup into the shared lookup-check base. The constructor fixes the
 * expected value at true, so callers pass nothing.
 */
using Agilent.IQ.Common.Lookups;
using Agilent.IQ.QualificationLogic.Results;


namespace Agilent.IQ.QualificationLogic.Checks
{
    public sealed class RegistrationCheck : FileValueLookupCheck<bool>
    {
        public RegistrationCheck() : base(new RegistrationLookup(), true) { }

        public override string Description
        {
            get { return Strings.ComRegistrationCheckDescription; }
        }
    }
}

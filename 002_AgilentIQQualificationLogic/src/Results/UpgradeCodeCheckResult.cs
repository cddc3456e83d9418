/*
 * Data holder for an upgrade-code check: its status, product name and explanation, all settable.
 */
namespace Agilent.IQ.QualificationLogic.Results
{
    public sealed class UpgradeCodeCheckResult : GeneralCheckResult
    {
        public UpgradeCodeCheckResult() { }

		public override QualificationStatus Status { get; set; }
		public string ProductName { get; set; }
		public string Explanation { get; set; }
    }
}

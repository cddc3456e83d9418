/*
 * Outcome of a qualification, valued from Aborted at 0 to Pass at 4.
 */
namespace Agilent.IQ.QualificationLogic.Results
{
	public enum QualificationStatus
	{
		Aborted = 0,
		Canceled = 1,
		Fail = 2,
		PassWithException = 3,
		Pass = 4,
	}
}

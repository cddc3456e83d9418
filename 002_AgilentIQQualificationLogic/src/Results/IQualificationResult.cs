/*
 * Minimal result contract: implementers expose just a readable QualificationStatus.
 */
namespace Agilent.IQ.QualificationLogic.Results
{
	public interface IQualificationResult
	{
		QualificationStatus Status { get; }
	}
}

/*
 * Contract for a per-file check: run it on a file name, or compare it with another check.
 */
using Agilent.IQ.QualificationLogic.Results;

namespace Agilent.IQ.QualificationLogic
{
	public interface IFileCheck
	{
		FileCheckResults Qualify(string fileName);

		bool Matches(IFileCheck other);
	}
}

/*
 * Ways a file check can fail, each with an explicit fixed value.
 */
namespace Agilent.IQ.QualificationLogic
{
	public enum FileCheckFailType
	{
		VersionMismatch = 0,
		ChecksumMismatch = 1,
		NotRegistered = 2,
		FileRegistered = 3,
		FileMissing = 4,
	}
}

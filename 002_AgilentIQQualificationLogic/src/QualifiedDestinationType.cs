/*
 * Three destination kinds, with explicit numeric values from 0 to 2.
 */
namespace Agilent.IQ.QualificationLogic
{
	public enum QualifiedDestinationType
	{
		PRODUCT = 0,
		GAC = 1,
		SYS = 2,
	}
}

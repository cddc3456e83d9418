/*
 * Combine returns whichever QualificationStatus compares lower in enum order, so folding results
 * keeps the lowest.
 */
using Agilent.IQ.QualificationLogic.Results;

namespace Agilent.IQ.QualificationLogic
{
    internal static class ExtensionMethods
    {
        public static QualificationStatus Combine(this QualificationStatus first, QualificationStatus second)
        {
            return (first < second) ? first : second;
        }
    }
}

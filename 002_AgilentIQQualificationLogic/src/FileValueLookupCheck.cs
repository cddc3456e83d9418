using System;
using Agilent.IQ.Common.Lookups;
using Agilent.IQ.QualificationLogic.Checks;
using Agilent.IQ.QualificationLogic.Results;

namespace Agilent.IQ.QualificationLogic
{
    /// <summary>
    /// Represents an <see cref="IFileCheck"/> that uses a <see cref="IFileValueLookup"/> to find the actual value of the 
    /// property being checked.
    /// </summary>
    public class FileValueLookupCheck<T> : IFileCheck
        where T : IEquatable<T>
    {
        /// <summary>
        /// A null expected value is rejected, so Expected.ToString() in Qualify cannot throw.
        /// </summary>
        internal FileValueLookupCheck(IFileValueLookup<T> lookup, T expected)
        {
            if (lookup == null) throw new ArgumentNullException("lookup");
            if (expected == null) throw new ArgumentNullException("expected");
            Lookup = lookup;
            Expected = expected;
        }

        /// <summary>
        /// A null lookup result is a failure, shown with the localized null text instead of a
        /// value. Equality uses IEquatable&lt;T&gt;, so T decides what matches.
        /// </summary>
        public FileCheckResults Qualify(string fileName)
        {
            var actual = Lookup.GetValue(fileName);
            if(actual == null)
                return new FileLookupCheckResult(Description, QualificationStatus.Fail, Expected.ToString(), Strings.NullText);
            if (actual.Equals(Expected)) 
                return new FileLookupCheckResult(Description, Expected.ToString());
            return new FileLookupCheckResult(Description, QualificationStatus.Fail, Expected.ToString(), actual.ToString());
        }

        /// <summary>
        /// Two checks match when they have the same T and equal lookups; the expected values are
        /// not compared. This lets a patch's check be recognised as replacing an existing one.
        /// </summary>
        public bool Matches(IFileCheck other)
        {
            var check = other as FileValueLookupCheck<T>;
            if (check == null) return false;
            return Lookup.Equals(check.Lookup);
        }

        /// <summary>
        /// The <see cref="IFileValueLookup<T>"/> instance to use to find the actual value of the item being tested.
        /// </summary>
        public IFileValueLookup<T> Lookup { get; private set; }
        
        /// <summary>
        /// The expected value of the item being tested
        /// </summary>
        public T Expected { get; private set; }
       
        /// <summary>
        /// Gets a description of what is being checked.
        /// </summary>
        public virtual string Description { get { return string.Empty; } }
    }
}

/*
 * Plain data holder for one patch's ID, name and reference file name. The constructor sets
 * nothing.
 */
using System;

namespace Agilent.IQ.QualificationLogic.Results
{
	public class QualifiedPatchResult
	{
		public QualifiedPatchResult()
		{
		}

		/// <summary>
		/// The patch ID 
		/// </summary>
		public Int32 PatchId { get; set; }

		public String Name { get; set; }

		public String ReferenceFileName { get; set; }
	}
}

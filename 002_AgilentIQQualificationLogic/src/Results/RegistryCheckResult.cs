/*
 * Records one registry check: the key path, the optional value name and data, a status and an
 * explanation.
 */
using System;

using Agilent.IQ.Common;


namespace Agilent.IQ.QualificationLogic.Results
{
	public sealed class RegistryCheckResult : GeneralCheckResult
	{
		public RegistryCheckResult()
		{
		}

		/// <summary>
		/// Short form for a failed check on a bare key. Value name and data stay null, so KeyPath
		/// equals regPath.
		/// </summary>
		public RegistryCheckResult(String regPath, String explanation)
				: this(regPath, null, null, QualificationStatus.Fail, explanation)
		{
		}

		public RegistryCheckResult(String regPath, String regValueName,
				String regValueData, QualificationStatus status, String explanation)
		{
				Validate.IsNotNullOrEmpty(regPath, "regPath");

				// A non-empty value name is appended to the key path, so key K with value name V
				// gives K\V. A null or empty name leaves the path unchanged.
				if (!String.IsNullOrEmpty(regValueName))
				{
					this.KeyPath = regPath + "\\" + regValueName;
				}
				else
				{
					this.KeyPath = regPath;
				}
				this.ValueName = regValueName;
				this.ValueData = regValueData;
				this.Status = status;
				// The explanation is the text shown to the user.
				this.Explanation = explanation;
		}		
		
		public override QualificationStatus Status { get; set; }		
		public string KeyPath { get; set; }		
		public string ValueName { get; set; }		
		public string ValueData { get; set; }		
		public string Explanation { get; set; }
	}
}

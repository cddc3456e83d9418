using System;
using System.Collections.ObjectModel;
using System.Xml.Serialization;


namespace Agilent.IQ.QualificationLogic.Results
{
    /// <summary>
	/// This is a Qualification Suite Result.  This represents all of the results of a Qualification Suite that was
	/// run on a given system.  Typically this contains many Qualification Products.
    /// </summary>
	[Serializable]
	public class QualifiedSuiteResult : IQualificationResult
	{
		/// <summary>
		/// Constructor for the Qualification Suite Result 
		/// </summary>
		public QualifiedSuiteResult()
		{
			// Starts empty so products can be added straight away; ShowOkFiles defaults to false,
			// hiding passing files unless asked.
			this.Products = new Collection<QualificationResult>();
			this.ShowOkFiles = false;
		}

		/// <summary>
		/// Name of the Qualification Suite (normally the protocol file name).
		/// </summary>
		public String Name { get; set; }

		/// <summary>
		/// 'Roll up' status for the Qualificaiton Suite
		/// </summary>
		public QualificationStatus Status { get; set; }

		/// <summary>
		/// Whether OK files should be shown in the validation UI or not.
		/// </summary>
		public Boolean ShowOkFiles { get; set; }

		/// <summary>
		/// All of the Qualification products that were tested during qualification for this 
		/// qualification Suite.
		/// </summary>
        public Collection<QualificationResult> Products { get; set; }
	}

    /// <summary>
    /// This class represents the root of the Qualification Suite for serialization.
    /// </summary>
	[Serializable]
	[XmlRoot("QualifiedSuiteResultCollection")]
	public  class QualifiedSuiteResultCollection : Collection<QualifiedSuiteResult>
	{
			/// <summary>
			/// XmlSerializer needs a public parameterless constructor to rebuild the collection
			/// from XML.
			/// </summary>
			public QualifiedSuiteResultCollection()
			{
			}
	}
	
}

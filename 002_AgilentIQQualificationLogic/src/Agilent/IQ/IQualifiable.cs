using System;
using System.ComponentModel;

namespace Agilent.IQ
{
	/// <summary>
	/// This delegate signature defines the interface for a status logging method.
	/// It is used within a scripting context, the host is able to provide real
	/// interface that this callback can drive for update the UI.
	/// </summary>
	public delegate void LogStatusReport(
			StatusReportContext context,
			StatusReportSeverity severity,
			Boolean setInitialValues,
			Int32 initialValue,
			Int32 increment,
			Int32 maxlength,
			String format, params
			object[] items);

	/// <summary>
	/// Tags a status report with the level of the qualification run it comes from, from the whole
	/// manifest down to a single file or registry check.
	/// </summary>
	public enum StatusReportContext
	{
		None = 0,

		Manifest = 1,

		Feature = 2,

		Destination = 3,

		File = 4,

		FileCheck = 5,

		RegistryCheck = 6,
	}

	/// <summary>
	/// This is the severity level of the passed in message.  The better the
	/// status report the nicer the UI that can be provided.
	/// </summary>
	public enum StatusReportSeverity
	{
		/// <summary>
		/// Verbose - should be not shown unless requested. 
		/// </summary>
		Verbose = - 1,

		/// <summary>
		/// Info - should be always shown for info reports. 
		/// </summary>
		Info = 0,

		/// <summary>
		/// Warning - something whent amiss, but not completely. 
		/// </summary>
		Warning = 1,

		/// <summary>
		/// Error - This is bad. 
		/// </summary>
		Error = 2
	}

}

namespace Agilent.IQ.QualificationLogic
{
	/// <summary>
	/// Implemented by anything that can be run as one qualification step and report its outcome
	/// through the host's status callback.
	/// </summary>
	public interface IQualifiable
	{
		/// <summary>
		/// The worker and event args come from the caller's BackgroundWorker; the callback may
		/// drive the host UI.
		/// </summary>
		Results.IQualificationResult Qualify(
				LogStatusReport statusReport, BackgroundWorker qualifyWorker, DoWorkEventArgs e);
	}
}

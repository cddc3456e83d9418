using System;
using System.Collections.ObjectModel;
using System.Xml.Serialization;

namespace Agilent.IQ.QualificationLogic.Results {
    /// <summary>
    /// The root element that contains the information describing the qualification results gathered during a run of a product Installation Qualification tool.
    /// </summary>
    public class QualificationResult : IQualificationResult {
        /// <summary>
        /// Initializes a new instance of the <see cref="QualificationResult"/> class.
        /// </summary>
        public QualificationResult() {
            // Date, time and UTC offset come from one clock read, so they always agree.
            DateTime local = DateTime.Now;
            Date = local.ToLongDateString();
            Time = local.ToLongTimeString();
            // add UTC offset to the time
            TimeZone currentTimeZone = System.TimeZone.CurrentTimeZone;
            TimeSpan utc = currentTimeZone.GetUtcOffset(local);
            // A negative TimeSpan prints with its own "-" sign, so a "+" is only added for zero or
            // positive offsets; for example an offset of five and a half hours gives "[UTC
            // +05:30:00]".
            if (utc.ToString().StartsWith("-"))
            {
                Time = Time + " [UTC " + utc + "]";
            }
            else
            {
                Time = Time + " [UTC +" + utc + "]";
            }
            // All collections start empty rather than null so serialization and callers can add to
            // them straight away.
            Destinations = new Collection<QualifiedDestinationResult>();
            Features = new Collection<QualifiedFeatureResult>();
            GeneralChecks = new Collection<GeneralCheckResult>();
			// collection for patch file detail
            Patches = new Collection<QualifiedPatchResult>();
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="QualificationResult"/> class.
        /// </summary>
        /// <param name="status">Status of the qualification result</param>
        /// <param name="productName">Name of the product being qualified.</param>
        /// <param name="version">Version string of the product being qualified.</param>
        /// <param name="installType">Type of install (A.0, A.00)</param>
        /// <param name="userName">Name of the user that ran the IQ tool.</param>
        /// <param name="machineName">Name of the machine on which the IQ tool was run.</param>
        /// <param name="baseRefFile">The base ref file.</param>
        /// <param name="baseProductFolder">The base product folder.</param>
        /// <param name="qualificationToolVersion">The qualification tool version.</param>
        /// <param name="comRegistrationCheck">Whether the COM registration check is selected.</param>
        /// <param name="registryEntriesCheck">Whether the registry entries check is selected.</param>
        public QualificationResult(QualificationStatus status, string productName, string version, string installType, string userName, string machineName, string baseRefFile, string baseProductFolder, string qualificationToolVersion, bool comRegistrationCheck, bool registryEntriesCheck) : this() {
            Common.Validate.IsNotNullOrEmpty(productName, "productName");
            Common.Validate.IsNotNullOrEmpty(version, "version");
            Common.Validate.IsNotNullOrEmpty(installType, "installType");
            Common.Validate.IsNotNullOrEmpty(userName, "userName");
            Common.Validate.IsNotNullOrEmpty(machineName, "machineName");
            Common.Validate.IsNotNullOrEmpty(baseRefFile, "baseRefFile");
            Common.Validate.IsNotNullOrEmpty(baseProductFolder, "baseProductFolder");
            Common.Validate.IsNotNullOrEmpty(qualificationToolVersion, "qualificationToolVersion");
            Status = status;
			ProductName = productName;
			Version = version; 
			InstallType = installType;
			UserName = userName;
			MachineName = machineName;
			BaseReferenceFile = baseRefFile;
			BaseProductFolder = baseProductFolder;
            QualificationToolVersion = qualificationToolVersion;
            ComRegistrationCheck = comRegistrationCheck;
            RegistryEntriesCheck = registryEntriesCheck;
		}
        /// <summary>
        /// Gets or sets the name of the product.
        /// </summary>
        /// <value>The name of the product.</value>
		public string ProductName { get; set; }
        /// <summary>
        /// Gets or sets the status.
        /// </summary>
        /// <value>The status.</value>
		public QualificationStatus Status { get; set; }
		/// <summary>
		/// Gets or sets the date that qualification was run.
		/// </summary>
		/// <value>The date.</value>
		public string Date { get; set; }
		/// <summary>
		/// Gets or sets the time that qualification was run.
		/// </summary>
		/// <value>The time.</value>
		public string Time { get; set; }
		/// <summary>
		/// Gets or sets the test set version used for qualification.
		/// </summary>
		/// <value>The version.</value>
		public string Version { get; set; }
        /// <summary>
        /// Gets or sets the type of the install (A.0, A.00).
        /// </summary>
        /// <value>The type of the install.</value>
        public string InstallType { get; set; }
        /// <summary>
        /// Gets or sets the name of the user that ran qualification.
        /// </summary>
        /// <value>The name of the user.</value>
		public string UserName { get; set; }
        /// <summary>
        /// Gets or sets the name of the machine on which qualification was run.
        /// </summary>
        /// <value>The name of the machine.</value>
		public string MachineName { get; set; }
        /// <summary>
        /// Gets or sets the base ref file associated with the run.
        /// </summary>
        /// <value>The base ref file.</value>
		public string BaseReferenceFile { get; set; }
        /// <summary>
        /// Gets or sets the base product folder associated with the run.
        /// </summary>
        /// <value>The base product folder.</value>
		public string BaseProductFolder { get; set; }
        /// <summary>
        /// Gets or sets the qualification tool version.
        /// </summary>
        /// <value>The qualification tool version.</value>
        public string QualificationToolVersion { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether com registration check is selected.
        /// </summary>
        /// <value><c>true</c> if com registration check is selected; otherwise, <c>false</c>.</value>
        public bool ComRegistrationCheck { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether registry entries check is selected.
        /// </summary>
        /// <value><c>true</c> if registry entries check is selected; otherwise, <c>false</c>.</value>
        public bool RegistryEntriesCheck { get; set; }
        /// <summary>
        /// Gets or sets a collection containing the destination information.
        /// </summary>
        /// <value>The destinations.</value>
        public Collection<QualifiedDestinationResult> Destinations { get; set; }
        /// <summary>
        /// Gets or sets a collection containing the general check information.
        /// </summary>
        /// <value>The general checks.</value>
        [XmlArray("GeneralChecks")]
        [XmlArrayItem(typeof(RegistryCheckResult))]
        [XmlArrayItem(typeof(UpgradeCodeCheckResult))]
        public Collection<GeneralCheckResult> GeneralChecks { get; set; }
        /// <summary>
        /// Gets or sets a collection containing the feature check information.
        /// </summary>
        /// <value>The features.</value>
        public Collection<QualifiedFeatureResult> Features { get; set; }
		
		/// <summary>
		/// Gets or sets a collection containing the patch file information
		/// </summary>
		/// <value>The patches</value>
		public Collection<QualifiedPatchResult> Patches { get; set; }
    }
}

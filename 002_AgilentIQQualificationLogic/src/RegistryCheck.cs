using System;
using System.ComponentModel; 
using Microsoft.Win32;
using Agilent.IQ.Common;
using Agilent.IQ.Common.Lookups;
using Agilent.IQ.QualificationLogic.Results;

namespace Agilent.IQ.QualificationLogic
{
	/// <summary>
	/// Provides qualification methods for currently supported checks of the registry such as:
	/// <list type="bullet">
	///		<item>Checking for the presence of a key, value and kind and that the value has the expected data</item>
	/// </list>
	/// </summary>
	public sealed class RegistryCheck : IQualifiable
	{
        /// <summary>
        /// Initializes a new instance of the <see cref="RegistryCheck"/> class.
        /// </summary>
		/// <param name="key">The key.</param>
		public RegistryCheck(string key) : this(key, null, null, null)
		{
            //Force all overloads to use a proper constructor so that key and kind verification is consistent.
		}
        /// <summary>
        /// Initializes a new instance of the <see cref="RegistryCheck"/> class.
        /// </summary>
		/// <param name="key">The key.</param>
		/// <param name="value">The value.</param>
        public RegistryCheck(string key, string value) : this (key, value, null, null)
        {
            //Force all overloads to use a proper constructor so that key and kind verification is consistent.
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="RegistryCheck"/> class.
        /// </summary>
		/// <param name="key">The key.</param>
		/// <param name="value">The value.</param>
		/// <param name="kind">The kind.</param>
        public RegistryCheck(string key, string value, RegistryValueKind kind) : this(key, value, kind, null)
        {
            //Force all overloads to use a proper constructor so that key and kind verification is consistent.
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="RegistryCheck"/> class.
        /// </summary>
		/// <param name="key">The key.</param>
		/// <param name="value">The value.</param>
		/// <param name="expected">The expected.</param>
        public RegistryCheck(string key, string value, string expected) : this(key, value, RegistryValueKind.String, expected)
        {
            //Force all overloads to use a proper constructor so that key and kind verification is consistent.
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="RegistryCheck"/> class.
        /// </summary>
		/// <param name="key">The key.</param>
		/// <param name="value">The value.</param>
		/// <param name="expected">The expected.</param>
        public RegistryCheck(string key, string value, int expected) : this(key, value, RegistryValueKind.DWord, expected)
        {
            //Force all overloads to use a proper constructor so that key and kind verification is consistent.
        }

        /// <summary>
        /// All public overloads funnel here; kind is null only for the key and key-plus-value
        /// forms, which then skip the kind check.
        /// </summary>
        private RegistryCheck(string key, string value, RegistryValueKind? kind, object expected)
        {
            Validate.IsNotNullOrEmpty(key, "key");
            // An expected value needs a value name, since it is read from that value.
            if (expected != null && value == null) throw new ArgumentException("cannot pass an expected value without passing a value name");
            this.KeyName = key;
            this.ValueName = value;
            this.Kind = kind;
            this.ExpectedValue = expected;
        }

		public RegistryCheckResult Qualify(LogStatusReport statusReport, BackgroundWorker qualifyWorker, DoWorkEventArgs e)
        {
            if (statusReport == null) throw new ArgumentNullException("statusReport");
            // A null hive means the key's root is not recognised; it is reported verbosely and the
            // result uses the not-found message.
            using (RegistryKey hive = Utility.GetHiveForRegistryKey(this.KeyName))
            {
                if (hive == null)
                {
                    statusReport(StatusReportContext.RegistryCheck, StatusReportSeverity.Verbose, false, 0, 0, 0, "Registry key {0} was not found", new object[] { this.KeyName });
                    return new RegistryCheckResult(this.KeyName, Strings.RegistryKeyNotFound);
                }                
                
                // The key itself is opened through a separate helper; the hive opened above is
                // used only to test that the root exists.
                using (RegistryKey keyToCheck = Utility.Open64Or32bitRegistryKey(KeyName))
                {
                    if (keyToCheck == null) return new RegistryCheckResult(KeyName, Strings.RegistryKeyNotFound);
                    
                    if (ValueName != null)
                    {
                        string[] valueNames = keyToCheck.GetValueNames();
                        // Value names are matched without case, as the registry does.
                        if (Array.FindIndex(valueNames, name => string.Equals(name, ValueName, StringComparison.OrdinalIgnoreCase)) == -1) return new RegistryCheckResult(KeyName, ValueName, null, QualificationStatus.Fail,Strings.RegistryValueNotFound);
                    }
                    // With a kind but no value name, the key's default value is the one whose kind
                    // is checked.
                    if (Kind != null)
                    {
                        if (keyToCheck.GetValueKind(ValueName) != Kind.Value) return new RegistryCheckResult(KeyName, ValueName, Kind.Value.ToString(), QualificationStatus.Fail, Strings.RegistryTypeMismatch);
                    }
                    if (ExpectedValue != null)
                    {
                        var value = keyToCheck.GetValue(ValueName);
                        // Expected holds a boxed int or a string, so a DWORD compares to an int by
                        // value; different boxed types never compare equal.
                        if (!ExpectedValue.Equals(value))
                        {
                            // value.ToString() throws if the named value is absent, which can
                            // happen when no value name was given.
                            return new RegistryCheckResult(KeyName, ValueName, value.ToString(), QualificationStatus.Fail, Strings.RegistryValueMismatch);
                        }
                    }
                }
            }
            // A pass result carries the expected value as text, or an empty string when none was
            // set.
            string expString = ExpectedValue == null ? "" : ExpectedValue.ToString();
            return new RegistryCheckResult(KeyName, ValueName, expString, QualificationStatus.Pass, "");
            
        }

        #region IQualifiable Members

        Results.IQualificationResult IQualifiable.Qualify(LogStatusReport statusReport, BackgroundWorker qualifyWorker, DoWorkEventArgs e) {
            return this.Qualify(statusReport, qualifyWorker, e);
        }

        #endregion

        /// <summary>
        /// Gets the key name.
        /// </summary>
        /// <value>The name of the key.</value>
        public string KeyName { get; private set; }
        /// <summary>
        /// Gets the value name.
        /// </summary>
        /// <value>The name of the value.</value>
        public string ValueName { get; private set; }
        /// <summary>
        /// Gets the value kind.
        /// </summary>
        /// <value>The kind.</value>
        public RegistryValueKind? Kind { get; private set; }
        /// <summary>
        /// Gets or sets the expected value.
        /// </summary>
        /// <value>The expected value.</value>
        public object ExpectedValue { get; set; }
    }
}

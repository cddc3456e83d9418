namespace Agilent.IQ.Common.Lookups
{
   using System;
   using System.Security;

   /// <summary>
   /// Reads one named value under a registry key and can drop a fixed number of characters from the
   /// end of its text.
   /// </summary>
   public class RegistryLookup : IValueLookup<string>
   {
      /// <summary>
      /// Constructs a registry lookup instance with the given key name.
      /// </summary>
      /// <param name="keyName">The registry key that contains the value required.
      /// This must not be null or empty, and must be a valid key, e.g.
      /// HKEY_LOCAL_MACHINE\Software\Agilent, to obtain a value from.</param>
      public RegistryLookup(string keyName)
         : this(keyName, null)
      {
      }

      /// <summary>
      /// Constructs a registry lookup instance with the given key and value name.
      /// </summary>
      /// <param name="keyName">The registry key that contains the value required.
      /// This must not be null or empty, and must be a valid key, e.g.
      /// HKEY_LOCAL_MACHINE\Software\Agilent, to obtain a value from.</param>
      /// <param name="valueName">The registry value whose value is to be looked up,
      /// within the key given by <paramref name="keyName"/>.</param>
      public RegistryLookup(string keyName, string valueName)
         : this(keyName, valueName, 0)
      {
      }

      /// <summary>
      /// Constructs a registry lookup instance with the given key and value name, 
      /// and trimming a given number of characters from the end of the value retrieved.
      /// </summary>
      /// <param name="keyName">The registry key that contains the value required.
      /// This must not be null or empty, and must be a valid key, e.g.
      /// HKEY_LOCAL_MACHINE\Software\Agilent, to obtain a value from.</param>
      /// <param name="valueName">The registry value whose value is to be looked up,
      /// within the key given by <paramref name="keyName"/>.</param>
      /// <param name="trimEnd">The number of characters to trim from the end of
      /// the string value from the registry at its lookup point. This provides
      /// a way to fix a registry value that may not be quite what is needed,
      /// for example to remove "\IQmpi" from the end of a registry value containing
      /// a path.</param>
      public RegistryLookup(string keyName, string valueName, int trimEnd)
      {
         Validate.IsNotNullOrEmpty(keyName, "keyName");
         // A null value name, from the key-only constructor, reads the key's default value.
         if (valueName != null)
            Validate.IsNotNullOrEmpty(valueName, "valueName");
         // Zero means no trimming, and negative counts are refused here so GetValue never has to
         // handle them.
         if (trimEnd < 0)
            throw new ArgumentOutOfRangeException("trimEnd", "must be a non-negative value");

         this.KeyName = keyName;
         this.ValueName = valueName;
         this.TrimEndCount = trimEnd;
      }

      #region Value method

      /// <summary>
      /// Gets the current value from the registry view. In the event that the value
      /// retrieved is a string with trailing text, the text to remove is trimmed
      /// from the end.
      /// </summary>
      /// <returns>
      /// A string containing the value detected at the lookup point.
      /// </returns>
      public string GetValue()
      {
         object rawValue = Utility.Get64BitOr32BitRegistryValue(this.KeyName, this.ValueName);
         // A missing value is passed back as null, and no trimming is attempted.
         if (rawValue == null)
            return null;


         // Get a string from raw value. If no trim specified, done here.
         var text = rawValue.ToString();
         // For example, C:\Apps\Tool\IQmpi with a count of 6 becomes C:\Apps\Tool. A count larger
         // than the text length makes Substring throw ArgumentOutOfRangeException.
         if (this.TrimEndCount == 0)
            return text;

         // Remove the text to trim and done.
         return text.Substring(0, text.Length - this.TrimEndCount);
      }
      #endregion

      #region Equality and override functions
      /// <summary>
      /// Returns whether the object is a RegistryLookup and whether its property values are identical.
      /// </summary>
      public override bool Equals(object obj)
      {
         var other = obj as RegistryLookup;
         if (other == null)
            return false;

         // Unlike EnvironmentVariableLookup, the names here compare ordinally and with case, and
         // the trim count must also match.
         return string.Equals(other.KeyName, this.KeyName) && string.Equals(other.ValueName, this.ValueName) &&
            other.TrimEndCount == this.TrimEndCount;
      }

      /// <summary>
      /// Gets a hash code of the instance based on its member variables.
      /// </summary>
      public override int GetHashCode()
      {
         // The trim count is part of the hash, as it is part of Equals.
         return Utility.CalculateHashCode(this.KeyName, this.ValueName, this.TrimEndCount);
      }

      /// <summary>
      /// Returns a string representation of the instance.
      /// </summary>
      public override string ToString()
      {
         // With key HKEY_LOCAL_MACHINE\Software\X, value Path and a count of 6, this gives
         // HKEY_LOCAL_MACHINE\Software\X\Path (trim last 6 characters). With no trim the suffix is
         // left off.
         return string.Format("{0}\\{1}{2}", this.KeyName, this.ValueName, 
            this.TrimEndCount > 0 ? " (trim last " + this.TrimEndCount + " characters)" : string.Empty);
      }
      #endregion

      /// <summary>
      /// Gets the key name used.
      /// </summary>
      public string KeyName { get; private set; }

      /// <summary>
      /// Gets the name of the value to look up, within the key given by KeyName.
      /// </summary>
      public string ValueName { get; private set; }

      /// <summary>
      /// Gets the trim value of trailing characters to remove, if specified.
      /// </summary>
      public int TrimEndCount { get; private set; }
   }
}

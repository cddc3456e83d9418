namespace Agilent.IQ.Common.Lookups
{
   using System;

   /// <summary>
   /// Gets values of environment variables including support for a
   /// relative path added to the end.
   /// </summary>
   public class EnvironmentVariableLookup : IValueLookup<string>
   {
      /// <summary>
      /// Constructs an environment variable lookup based on the
      /// given environment variable name.
      /// </summary>
      /// <param name="variableName">The name of environment variable containing the path.</param>
      public EnvironmentVariableLookup(string variableName)
         : this(variableName, null)
      {
      }

      /// <summary>
      /// Constucts an environment variable lookup based on the given
      /// environment variable name and the given relative path to the
      /// end of the environment variable value.
      /// </summary>
      /// <param name="variableName">The name of environment variable containing the path.</param>
      /// <param name="relative">
      /// The relative path to append to the environment variable value.
      /// Do not include any leading folder separator characters.
      /// </param>
      public EnvironmentVariableLookup(string variableName, string relative)
      {
         Validate.IsNotNullOrEmpty(variableName, "variableName");

         this.VariableName = variableName;
         // A missing relative path is stored as an empty string, so GetValue, Equals and
         // GetHashCode never see null here.
         this.RelativePath = relative ?? "";
      }

      /// <summary>
      /// Gets the environment variable' value + any relative path to
      /// it as configured.
      /// </summary>
      /// <returns>The value of the environment variable.</returns>
      public string GetValue()
      {
         var value = System.Environment.GetEnvironmentVariable(this.VariableName);
         // An unset variable yields null rather than a combined path, and with no relative path
         // the value is returned exactly as read.
         if (value == null || this.RelativePath.Length == 0)
            return value;

         // For example, a value of C:\Tools and a relative path of bin give C:\Tools\bin.
         // Path.Combine treats a relative path that starts with a separator as rooted and returns
         // it alone, dropping the variable value.
         return System.IO.Path.Combine(value, this.RelativePath);
      }

      /// <summary>
      /// Returns whether the object is an EnvironmentVariableLookup with
      /// the same VariableName and RelativePath.
      /// </summary>
      public override bool Equals(object obj)
      {
         var other = obj as EnvironmentVariableLookup;
         if (other == null)
            return false;

         // Both the variable name and the relative path compare without regard to case.
         return string.Equals(other.VariableName, this.VariableName, StringComparison.OrdinalIgnoreCase) &&
            string.Equals(other.RelativePath, this.RelativePath, StringComparison.OrdinalIgnoreCase);
      }

      /// <summary>
      /// Returns a hash code for the instance based on its member values.
      /// </summary>
      public override int GetHashCode()
      {
         return Utility.CalculateHashCode(this.VariableName, this.RelativePath);
      }

      /// <summary>
      /// Gets the name of the environment variable that holds the path
      /// that this instance will determine and read.
      /// </summary>
      public string VariableName { get; private set; }

      /// <summary>
      /// Gets the relative path that will be appended to the environment
      /// variable value. By default this is an empty string, in which case
      /// there's no relative path appended to the end.
      /// </summary>
      public string RelativePath { get; private set; }
   }
}

using System;
using System.ComponentModel;
using System.IO;
using Microsoft.Win32;
using Agilent.IQ.Common;
using Agilent.IQ.QualificationLogic.Results;


namespace Agilent.IQ.QualificationLogic.Checks
{
    /// <summary>
    /// Passes when the named assembly path is found under a GAC root.
    /// </summary>
    public class GacFileCheck : IQualifiable
    {
        //to examine what's in the GAC on a 32-bit or 64-bit OS in a way that is independent of the
        //.NET version being used during Qualification, find the Cache location
        private const string GAC_REGISTRY_KEY = "HKEY_LOCAL_MACHINE\\SOFTWARE\\Microsoft\\Fusion";
        private const string GAC_REGISTRY_VALUE = "CacheLocation";

        public GacFileCheck(string path)
        {
            Validate.IsNotNullOrEmpty(path, "path");
            this.FileName = path;
        }

        #region IQualifiable Members

		public IQualificationResult Qualify(
				LogStatusReport statusReport, BackgroundWorker qualifyWorker, DoWorkEventArgs e)
		{
            string gacRoot1;
            string gacRoot2;
            // Yields null if the key or value is absent, and Directory.Exists then returns false,
            // so the else branch covers that case.
            string gacCache = Registry.GetValue(GAC_REGISTRY_KEY, GAC_REGISTRY_VALUE, null) as string;

            if (Directory.Exists(gacCache))
            {
                // When the cache location is set, both roots point at the file under it, so one
                // File.Exists test is simply repeated.
                gacRoot1 = Path.Combine(gacCache, FileName);
                gacRoot2 = gacRoot1;  //There should never really be a thing in the 2nd location.
            }
            else
            {
                // Falls back to the two standard GAC folders under SystemRoot, assembly and
                // Microsoft.NET\\assembly, so both older and newer runtimes' caches are searched.
                string systemRoot = Environment.GetEnvironmentVariable("SystemRoot");
                gacRoot1 = Path.Combine(Path.Combine(systemRoot, "assembly"), FileName);
                gacRoot2 = Path.Combine(Path.Combine(systemRoot, "Microsoft.NET\\assembly"), FileName);

            }
            
			// Finding the file in either root is enough to pass; a missing file gives Fail, never
			// Aborted.
			if (File.Exists(gacRoot1) || File.Exists(gacRoot2))
			{
				return new GacFileResult
				{
						FileName = this.FileName,
						Status = QualificationStatus.Pass,
				};
			}
			
			return new GacFileResult 
			{
					FileName = this.FileName,
					Status = QualificationStatus.Fail,
			};
		}

        #endregion

        public string FileName { get; private set; }
    }
}

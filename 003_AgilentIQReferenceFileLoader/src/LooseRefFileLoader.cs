/*
 * Builds one QualificationManifest from the reference XML files in a single folder. GetManifest
 * scans every *.xml file, strips the Wow6432Node segment from registry-related names, and sorts
 * each file into the single allowed base file, mandatory patches or add-ons keyed by integer id.
 * The base file yields the manifest. Add-ons are merged next, then patches, each read through
 * ReferenceFileReader.FromReferenceFile with one shared destination dictionary. Finally every
 * recorded patch and add-on entry is attached with AddPatches. Each rejection the method detects
 * returns null rather than a partial manifest, reported through a TraceSource and, for two of
 * them, a message box.
 */
using System;
using System.IO;
using System.Diagnostics.CodeAnalysis;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Agilent.IQ.Common;
using Agilent.IQ.QualificationLogic;
using Agilent.IQ.DataTypes;

namespace Agilent.IQ.ReferenceFileLoader
{
    /// <summary>
    /// Loads the reference files of a product folder into a qualification manifest
    /// </summary>
    public class LooseRefFileLoader
	{
        /// <param name="folder">the path to the folder containing the reference files
        /// for this product</param>
        public LooseRefFileLoader(string folder)
        {
            // A null folder and a missing directory are rejected here, so GetManifest enumerates
            // Folder without checking it again.
            if (folder == null) 
                throw new ArgumentNullException("folder");
            if (!Directory.Exists(folder))
                throw new ArgumentException("folder does not exist: " + folder, "folder");

            Folder = folder;
        }

        /// <summary>
        /// GetManifest returns null in these cases: no base file is found, two base files exist, an
        /// add-on id repeats, or merging or attaching an entry throws ArgumentNullException.
        /// Otherwise it returns the base manifest with add-ons and in-range patches merged into it.
        /// </summary>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "Should be fixed but the old folder layout essentially requires it")]
        [SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate", Justification = "Non-trivial method, not suitable as a property")]
        public QualificationManifest GetManifest()
        {
            // Holds the single base reference file; it stays null until one is found, and finding
            // a second one aborts the load.
            ReferenceFileContents refFile = null;
            // Contents and info entries are kept in SortedDictionary keyed by numeric id, so the
            // AddPatches loops at the end visit them in ascending id order.
            var additionalRefFiles = new SortedDictionary<int, ReferenceFileContents>();
			var addOnReferenceFiles = new SortedDictionary<int, ReferenceFileContents>();
            string refFilePath = "file";
            var patchInfo = new SortedDictionary<int, ManifestPatchInfo>();
			var addOnPatchInfo = new SortedDictionary<int, ManifestPatchInfo>();
			// This one dictionary instance is passed to every FromReferenceFile call below, so
			// whatever those calls store in it is shared between the base, add-on and patch reads.
			Dictionary<string, QualifiedDestination> fileDestinationDictionary = new Dictionary<string, QualifiedDestination>();

            // Open and extract each reference file that matches the given pattern
            foreach (string path in Directory.GetFiles(Folder, "*.xml"))
            {
                // Directory.GetFiles guarantees no order, so when two files share an id, which one
                // keeps it and which is renumbered or rejected depends on enumeration order.
                ReferenceFileContents refFileContents = null;
                PatchReferenceFile item = null;
                // Any exception thrown while loading or normalizing a file, not only a parse
                // failure, reaches the catch below, and the file is skipped as a non-reference
                // file.
                try
                {
                    refFileContents = Utility.LoadReferenceFile(path);
                    // A null result skips the file without writing a trace entry.
                    if (refFileContents == null) 
                      continue; 
                   
                   
                    // Replace the Wow6432Node name with blank in reference files to check the key.
                    if(!string.IsNullOrEmpty(refFileContents.ProductInfo.TargetDirSectionName) && refFileContents.ProductInfo.TargetDirSectionName.ToLower().Contains("wow6432node"))
                    {
                        // Only 'Wow6432Node' followed by a backslash is removed, in any letter
                        // case. For example, 'SOFTWARE\Wow6432Node\Foo' becomes 'SOFTWARE\Foo',
                        // while a name ending in 'Wow6432Node' passes the Contains test but is
                        // left unchanged.
                        refFileContents.ProductInfo.TargetDirSectionName = Regex.Replace(refFileContents.ProductInfo.TargetDirSectionName, @"Wow6432Node\\", "", RegexOptions.IgnoreCase);
                    }
                    // The same stripping is applied to each install-directory section name and,
                    // below, to each registry key name.
                    if(refFileContents.VerifyInfos != null)
                    {
                        foreach(VerifyInfo verifyinfo in refFileContents.VerifyInfos)
                        {
                            if (!string.IsNullOrEmpty(verifyinfo.InstallDirSectionName) && verifyinfo.InstallDirSectionName.ToLower().Contains("wow6432node"))
                               verifyinfo.InstallDirSectionName = Regex.Replace(verifyinfo.InstallDirSectionName, @"Wow6432Node\\", "", RegexOptions.IgnoreCase);
                        }
                    }
                    if (refFileContents.RegistryChecks != null)
                    {
                        foreach (RegistryChecks regchecks in refFileContents.RegistryChecks)
                        {
                            // A null RegistryKeys list or KeyName throws here and, through the
                            // catch, discards the whole file.
                            foreach (RegistryKeysToQualify regKey in regchecks.RegistryKeys)
                                if (regKey.KeyName.ToLower().Contains("wow6432node"))
                                 {
                                    regKey.KeyName = Regex.Replace(regKey.KeyName, @"Wow6432Node\\", "", RegexOptions.IgnoreCase);	
                                 }
                            }
                        }
                    }
				catch
				{
					// In this format string, {1} receives the file name and {0} the folder.
					TraceError("Non-reference file {1} found in {0}, ignoring", Folder, Path.GetFileName(path));
					continue;
				}

                // Throw out unidentified reference files (null type)
                if (refFileContents.Item == null)
                {
                    // A file that loads but has no Item is neither a base file nor a patch, so it
                    // is dropped and the scan goes on.
                    TraceError("Ignoring reference file {0} because it did not contain the required <BASE/> or <PATCH/> tag.", path);
                    continue;
                }

                // Any Item that is not a PatchReferenceFile is treated as the base reference file.
                item = refFileContents.Item as PatchReferenceFile;

                if (item == null)
                {
                    // A second base file ends the whole load. The error is traced and shown in a
                    // modal message box, and null is returned, so no manifest is produced for this
                    // folder.
                    if (refFile != null)
                    {
						TraceError("Multiple base reference files found in product folder : " + Folder + " !\r\nFile Names: "
						+ Path.GetFileName(refFilePath) + ", " + Path.GetFileName(path) + ". \r\nOnly one base ref file per product is allowed!\r\n"
						+ "Delete the base reference file not applicable for this product from the above mentioned file names and run this program again"
						+" so that software verification for this product can be performed.");
						
						MessageBox.Show("Multiple base reference files found in product folder : " + Folder + " !\r\nFile Names: "
						+ Path.GetFileName(refFilePath) + ", " + Path.GetFileName(path) + ". \r\nOnly one base ref file per product is allowed!\r\n"
						+ "Delete the base reference file not applicable for this product from the above mentioned file names and run this program again"
						+" so that software verification for this product can be performed.","Software Verification Tool");
						
                        return null;
                    }
                    refFile = refFileContents;
                    // The full path is kept so that RefFileName and BaseProductFolder can be
                    // derived from it after the scan.
                    refFilePath = Path.GetFullPath(path);
                }
                else
                {
                    int itemId;
                    // A patch id must parse as int; a non-numeric id drops only that file, not the
                    // whole folder.
                    if (!int.TryParse(item.Id, out itemId))
                    {
                        TraceError("Invalid patch id found in reference file {0}", path);
                        continue;
                    }
                    
                    switch (item.Type)
                    {
                        case PatchReferenceFile.PatchType.mandatorypatch:
                            // A duplicate mandatory-patch id is renumbered rather than rejected,
                            // unlike a duplicate add-on id, which aborts the load.
                            if (!additionalRefFiles.ContainsKey(itemId))
                            {
                                additionalRefFiles.Add(itemId, refFileContents);
                                patchInfo.Add(itemId, new ManifestPatchInfo(item.Descriptor, "", itemId));
                            }
                            else
                            {
                                // this condition is to check if user copy a patch reference file 
                                // which is already existing , and increment patch id to the next free one and update file.
                                int newId = itemId + 1;
                                while (additionalRefFiles.ContainsKey(newId)) newId++;
                                // Example: with ids 3 and 4 already stored, another file with id 3
                                // gets 5. Its Id is rewritten to "5", so the stored contents and
                                // the info entry agree on the new id.
                                item.Id = newId.ToString();
                                
                                additionalRefFiles.Add(newId, refFileContents);
                                patchInfo.Add(newId, new ManifestPatchInfo(item.Descriptor, "", newId));
                                TraceError("Duplicate pacth id in patch reference file {0}, incremented  reference file Id, old id {1} with new id {2}", path, itemId.ToString(), newId.ToString());
                            }
                            break;
                        case PatchReferenceFile.PatchType.addon:
                            // Add-on ids must be unique within the folder; a repeat traces, shows
                            // a message box and returns null for the whole product.
                            if (!addOnReferenceFiles.ContainsKey(itemId))
                            {
                                addOnReferenceFiles.Add(itemId, refFileContents);
                                addOnPatchInfo.Add(itemId, new ManifestPatchInfo(item.Descriptor, "", itemId));
                            }
                            else
                            {
                                // if add on reference file  repeats with matching add on id , then suite verification should be failed for that product group
                                TraceError("Duplicate add on id: " + itemId.ToString() + " in add on reference file "+ Path.GetFullPath(path) + ", cannot continue verification for this product!  It might be possible that older add on reference file(s) might present for this product in" + Path.GetDirectoryName(path) + "folder in upgrade scenarios!");
                                MessageBox.Show("Duplicate add on id: " + itemId.ToString() + " in add on reference file " + Path.GetFullPath(path) + ", cannot continue verification for this product!  It might be possible that older add on reference file(s) might present for this product in" + Path.GetDirectoryName(path) + "folder in upgrade scenarios!", "Software Verification Tool");
								return null;
                            }
                            break;
                        // An unrecognized patch type is only traced; the file is not recorded and
                        // the scan continues with the next file.
                        default:
                            TraceError("Unknown PatchType found in patch reference file {0}, cannot continue", path);
                            break;
                    }
                }
            }

            // Without a base reference file no manifest is built, even if patches or add-ons were
            // found.
            if (refFile == null) return null;

            // extract detection and file load information from reference file contents
            var manifest = ReferenceFileReader.FromReferenceFile(refFile, fileDestinationDictionary);
            if (manifest == null) return null;
            
            // Both values come from the base file's full path; for example, 'C:\P\base.xml' gives
            // 'base.xml' and 'C:\P'.
            manifest.RefFileName = Path.GetFileName(refFilePath);
            manifest.BaseProductFolder = Path.GetDirectoryName(refFilePath);

            // update with the add-on information
            for (int i = 41; i <= 100; i++)
            {
                // Add-ons are merged before patches, ids 41–100 first and then 10001–100000, each
                // in ascending order. These are the same ranges
                // ProductLoader.GetSfvDetecedSoftwares uses to classify entries as add-ons. An
                // add-on id outside both ranges is not merged here, but the AddPatches loop below
                // still attaches its info.
                if (addOnReferenceFiles.ContainsKey(i))
                {
					QualificationManifest addonManifest = ReferenceFileReader.FromReferenceFile(addOnReferenceFiles[i], refFile, fileDestinationDictionary);
					try
					{
						// Only ArgumentNullException from Update is caught and turned into a null
						// result; any other exception propagates to the caller.
						manifest.Update(addonManifest);
					}
					catch (ArgumentNullException argException)
					{
						TraceError("Destination details for add on id:'{0}' for {1} product are not found! SVT cannot qualify this product! " + argException.Message, i.ToString(), manifest.BaseProductFolder);
						return null;
					}
                }
            }
            // update with the add-on information
            for (int i = 10001; i <= 100000; i++)
            {
                if (addOnReferenceFiles.ContainsKey(i))
                {
					QualificationManifest addonManifest = ReferenceFileReader.FromReferenceFile(addOnReferenceFiles[i], refFile, fileDestinationDictionary);
					try
					{
						manifest.Update(addonManifest);
					}
					catch (ArgumentNullException argException)
					{
						TraceError("Destination details for add on id:'{0}' for {1} product are not found! SVT cannot qualify this product! " + argException.Message, i.ToString(), manifest.BaseProductFolder);
						return null;
					}
                }
            }

            // add the updates to the manifest
			for (int i = 1; i <= 40; i++)
            {
                // Mandatory patches are merged after all add-ons, ids 1–40 then 1001–10000 in
                // ascending order; a patch id outside these two ranges is not merged.
                if (additionalRefFiles.ContainsKey(i))
                {
                    var patchManifest = ReferenceFileReader.FromReferenceFile(additionalRefFiles[i], refFile, fileDestinationDictionary);
					try
					{
						manifest.Update(patchManifest);
					}
					catch (ArgumentNullException argException)
					{
						TraceError("Destination details for patch id:'{0}' for {1} product! SVT cannot qualify this product! " + argException.Message, i.ToString(), manifest.BaseProductFolder);
						return null;
					}
                }
            }
			
            for (int i = 1001; i <= 10000; i++)
            {
                if (additionalRefFiles.ContainsKey(i))
                {
                    var patchManifest = ReferenceFileReader.FromReferenceFile(additionalRefFiles[i], refFile, fileDestinationDictionary);
					try
					{
						manifest.Update(patchManifest);
					}
					catch (ArgumentNullException argException)
					{
						TraceError("Destination details for patch id:'{0}' for {1} product! SVT cannot qualify this product! " + argException.Message, i.ToString(), manifest.BaseProductFolder);
						return null;
					}
                }
            }

			// Info entries are attached add-ons first, then patches, each in ascending id order.
			// Every recorded entry is attached here regardless of its id range.
			foreach (ManifestPatchInfo addOnInfo in addOnPatchInfo.Values)
			{
				try
				{
					// As with Update above, an ArgumentNullException from AddPatches aborts the
					// load with a null result.
					manifest.AddPatches(addOnInfo);
				}
				catch (ArgumentNullException argException) //Addpatches param is add on patch info name and id
				{
						TraceError("Destination details for add on id:'{0}', Name: '{1}' for '{2}' product are not present! SVT cannot qualify this product!" + argException.Message, addOnInfo.PatchId, addOnInfo.Name, manifest.BaseProductFolder);
						return null;
				}
			}
			foreach (ManifestPatchInfo info in patchInfo.Values)
			{
				try
				{
					manifest.AddPatches(info);
				}
				
				catch (ArgumentNullException argException) //Addpatches param is patch info name and id
				{
					TraceError("Destination details for patch id:'{0}', Name: '{1}' for '{2}' product are not present! SVT cannot qualify this product!" + argException.Message, info.PatchId, info.Name, manifest.BaseProductFolder);
					return null;
				}
				
				
			}
			// Reached only when every merge and every AddPatches call succeeded.
			return manifest;
        }
		#region Debug Functions
		/// <summary>
		/// All three helpers write through this one TraceSource with event id 1000; what appears
		/// depends on the listeners configured for the source name 'LooseRefFileLoader'.
		/// </summary>
		static readonly System.Diagnostics.TraceSource TRACE = new System.Diagnostics.TraceSource("LooseRefFileLoader");

		private static void TraceWarning(string format, params object[] items)
		{
			TRACE.TraceEvent(System.Diagnostics.TraceEventType.Warning, 1000, format, items);
		}
		/// <summary>
		/// Used for every rejection in GetManifest, including the two that also show a message box.
		/// </summary>
		private static void TraceError(string format, params object[] items)
		{
			TRACE.TraceEvent(System.Diagnostics.TraceEventType.Error, 1000, format, items);
		}
		private static void TraceVerbose(string format, params object[] items)
		{
			TRACE.TraceEvent(System.Diagnostics.TraceEventType.Verbose, 1000, format, items);
		}
		#endregion

		#region Properties
		/// <summary>
		/// Set only by the constructor, so it names a folder that existed when the loader was
		/// created.
		/// </summary>
		public string Folder
		{
			get;
			private set;
		}
		#endregion
	}
}

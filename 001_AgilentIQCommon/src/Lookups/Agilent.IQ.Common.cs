namespace Agilent.IQ.Common.Lookups
{
    using Agilent.IQ.Common;
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.IO;
    using System.Security.Permissions;
    
    public class FileLengthLookup : IFileValueLookup<Int64>
    {
    	public Int64 GetValue(string fileName)
    	{
    		System.IO.FileInfo fileInfo = new System.IO.FileInfo(fileName);
    		return fileInfo.Length;
    	}
    }

    /// <summary>
    /// Get file version information using System.Diagnostics.FileVersionInfo.GetVersionInfo()
    /// </summary>
    public class FileVersionLookup : IFileValueLookup<string>
    {
    	[EnvironmentPermission(SecurityAction.LinkDemand, Unrestricted = true)]
    	public string GetValue(string fileName)
    	{
    		string majorPart, minorPart, buildPart, privatePart;
    
    		majorPart = Convert.ToString(System.Diagnostics.FileVersionInfo.GetVersionInfo(fileName).FileMajorPart);
    		minorPart = Convert.ToString(System.Diagnostics.FileVersionInfo.GetVersionInfo(fileName).FileMinorPart);
    		buildPart = Convert.ToString(System.Diagnostics.FileVersionInfo.GetVersionInfo(fileName).FileBuildPart);
    		privatePart = Convert.ToString(System.Diagnostics.FileVersionInfo.GetVersionInfo(fileName).FilePrivatePart);
    		string fileVersion = majorPart + "." + minorPart + "." + buildPart + "." + privatePart;
    
    		return fileVersion;
    	}
    }

    public sealed class FixedValue<T> : IValueLookup<T>
    {
    	public FixedValue(T value)
    	{
    		Value = value;
    	}
    
    	public T GetValue()
    	{
    		return Value;
    	}
    
    	public sealed override string ToString()
    	{
    		return (object)Value != null ? Value.ToString() : "(null)";
    	}
    
    	public sealed override bool Equals(object obj)
    	{
    		var other = obj as FixedValue<T>;
    		if (other == null)
    		{
    			return false;
    		}
    
    		if ((object)Value == null)
    		{
    			return (object)other.Value == null;
    		}
    
    		return Value.Equals(other.Value);
    	}
    
    	public sealed override int GetHashCode()
    	{
    		return Utility.CalculateHashCode(Value);
    	}
    
    	public static explicit operator FixedValue<T>(T value)
    	{
    		return new FixedValue<T>(value);
    	}
    
    	public static explicit operator T(FixedValue<T> fixedValue)
    	{
    		if (fixedValue == null) throw  new ArgumentNullException("fixedValue");
    		return fixedValue.Value;
    	}
    
    	private T Value { get; set; }
    }

    public class IniLookup : IValueLookup<string>
    {
    	public IniLookup(string absolutePath, string section, string valueName)
    		: this(absolutePath, section, valueName, 0)
    	{
    	}
    
    	public IniLookup(string absolutePath, string section, string valueName, int trimEnd)
    	{
    		FilePath = absolutePath;
    		Lookup = new IniFileLookup(section, valueName, trimEnd);
    	}
    
    	private IFileValueLookup<string> Lookup { get; set; }
    	public string FilePath { get;  private set; }
    
    	public string GetValue()
    	{
    		return Lookup.GetValue(FilePath);
    	}
    
    	public sealed override bool Equals(object obj)
    	{
    		var other = obj as IniLookup;
    		if (other == null)
    		{
    			return false;
    		}
    
    		return (0 == String.Compare(FilePath, other.FilePath, StringComparison.OrdinalIgnoreCase)) &&
    			   Lookup.Equals(other.Lookup);
    	}
    
    	public sealed override int GetHashCode()
    	{
    		return Utility.CalculateHashCode(Lookup, FilePath);
    	}
    
    	public override string ToString()
    	{
    		return string.Format("{0}: {1}", FilePath, Lookup.ToString());
    	}
    }

    public class IniFileLookup : IFileValueLookup<string>
    {
    	public IniFileLookup(string section, string valueName)
    		: this(section, valueName, 0)
    	{
    	}
    
    	public IniFileLookup(string section, string valueName, int trimEnd)
    	{
    		Validate.IsNotNullOrEmpty(section, "section");
    		Validate.IsNotNullOrEmpty(valueName, "valueName");
    
    		if (trimEnd < 0)
    		{
    			throw new ArgumentException("must be non-negative", "trimEnd");
    		}
    
    		SectionName = section;
    		ValueName = valueName;
    		TrimEnd = trimEnd;
    	}
    
    	public string SectionName { get;  private set; }
    	public string ValueName { get;  private set; }
    	public int TrimEnd { get;  private set; }
    
    	public string GetValue(string fileName)
    	{
    		string value = Utility.GetIniValue(fileName, SectionName, ValueName);
    		return TrimEnd == 0 ? value : value.Substring(0, value.Length - TrimEnd);
    	}
    
    	public sealed override bool Equals(object obj)
    	{
    		var other = obj as IniFileLookup;
    		if (other == null)
    		{
    			return false;
    		}
    
    		return (0 == String.Compare(SectionName, other.SectionName, StringComparison.OrdinalIgnoreCase)) &&
    			   (0 == String.Compare(ValueName, other.ValueName, StringComparison.OrdinalIgnoreCase)) &&
    			   (TrimEnd == other.TrimEnd);
    	}
    
    	public sealed override int GetHashCode()
    	{
    		return Utility.CalculateHashCode(SectionName, ValueName, TrimEnd);
    	}
    
    	public override string ToString()
    	{
    		return string.Format("[{0}]{1}", SectionName, this.ValueName);
    	}
    }

    public class MsiLookup : IValueLookup<string>
    {
    	public MsiLookup(string productCode, string property)
    	{
    		Validate.IsNotNullOrEmpty(productCode, "productCode");
    		Validate.IsNotNullOrEmpty(property, "property");
    
    		ProductCode = productCode;
    		Property = property;
    	}
    
    	public string ProductCode { get;  private set; }
    	public string Property { get;  private set; }
    
    	public string GetValue()
    	{
    		return MsiMethods.GetProductProperty(ProductCode, Property);
    	}
    
    	public sealed override bool Equals(object obj)
    	{
    		var other = obj as MsiLookup;
    		if (other == null)
    		{
    			return false;
    		}
    
    		return (0 == String.Compare(ProductCode, other.ProductCode, StringComparison.OrdinalIgnoreCase)) &&
    			   (0 == String.Compare(Property, other.Property, StringComparison.OrdinalIgnoreCase)); 
    	}
    
    	public sealed override int GetHashCode()
    	{
    		return Utility.CalculateHashCode(ProductCode, Property);
    	}
    
    	public override string ToString()
    	{
    		return string.Format("{0} - {1}", ProductCode as object, Property as object);
    	}
    }

    public class OldChecksumLookup : IFileValueLookup<UInt16>
    {
    	public ushort GetValue(string fileName)
    	{
    		return Utility.CalcOldChecksum(fileName);
    	}
    }

    public class PathCombineLookup : IValueLookup<string>
    {
    	public PathCombineLookup(IValueLookup<string> lookup, string relative)
    	{
    		if (lookup == null) throw new ArgumentNullException("lookup");
    		if (relative == null) throw new ArgumentNullException("relative");
    		if (relative.IndexOfAny(System.IO.Path.GetInvalidPathChars()) >= 0)
    		{
    			throw new ArgumentException("contains invalid path characters", "relative");
    		}
    
    		RootLookup = lookup;
    		RelativePath = relative == null ? string.Empty : relative;
    	}
    
    	public IValueLookup<string> RootLookup { get;  private set; }
    	public string RelativePath { get;  private set; }
    
    	public string GetValue()
    	{
    		return System.IO.Path.Combine(RootLookup.GetValue(), RelativePath);
    	}
    
    	public sealed override bool Equals(object obj)
    	{
    		var other = obj as PathCombineLookup;
    		if (other == null)
    		{
    			return false;
    		}
    
    		return RootLookup.Equals(other.RootLookup) &&
    			   (0 == String.Compare(RelativePath, other.RelativePath, StringComparison.OrdinalIgnoreCase)); 
    	}
    
    	public sealed override int GetHashCode()
    	{
    		return Utility.CalculateHashCode(RootLookup, RelativePath);
    	}
    
    	public override string ToString()
    	{
    		return @"""" + RootLookup.ToString() + @""" + """ + RelativePath + @""""; 
    	}
    }

    public class RegistrationLookup : IFileValueLookup<bool>
    {
    	public bool GetValue(string fileName)
    	{
    		// Until the important .exe files we need to validate get added to the CSR directories by default, we must assume 
    		// that the service manager (ssm.exe) is always registered and return true always.
    		if (string.Equals(Path.GetExtension(fileName).ToLower(), ".exe")) return true;
    
    		return Utility.IsComRegistered(fileName);
    	}
    }

    public class SpecialFolderLookup : IValueLookup<string>
    {
    	public SpecialFolderLookup(Environment.SpecialFolder specialFolder)
    		: this(specialFolder, "")
    	{
    	}
    
    	public SpecialFolderLookup(Environment.SpecialFolder specialFolder, string relativePath)
    	{
    		RelativePath = relativePath ?? "";
    		SpecialFolder = specialFolder;
    	}
    
    	public Environment.SpecialFolder SpecialFolder { get;  private set; }
    	public string RelativePath { get;  private set; }
    
    	public string GetValue()
    	{
    		var ret = System.IO.Path.Combine(
    			Environment.GetFolderPath(SpecialFolder),
    			RelativePath);
    
    		if (!Directory.Exists(ret))
    		{
    			return null;
    		}
    
    		return ret;
    	}
    
    	public sealed override bool Equals(object obj)
    	{
    		var other = obj as SpecialFolderLookup;
    		if (other == null)
    		{
    			return false;
    		}
    
    		return (other.SpecialFolder == SpecialFolder) &&
    			   string.Equals(other.RelativePath, RelativePath, StringComparison.OrdinalIgnoreCase);
    	}
    
    	public sealed override int GetHashCode()
    	{
    		return Utility.CalculateHashCode(SpecialFolder, RelativePath);
    	}
    
    	public override string ToString()
    	{
    		return this.SpecialFolder.ToString();
    	}
    }
}
namespace Agilent.IQ.DataTypes
{
    using System;
    using System.Diagnostics;
    using System.Diagnostics.CodeAnalysis;
    using System.Xml.Schema;
    using System.Xml.Serialization;

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd.exe", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [XmlTypeAttribute(AnonymousType = true)]
    [XmlRootAttribute("PRODUCT", Namespace = "", IsNullable = false)]
    public class ReferenceFileContents
    {
    	/// <summary>
    	/// Ignore this property (which requires scanning the complete section) when XML serializing it due to performance reasons.
    	/// </summary>
    	[XmlIgnore]
    	public ushort Checksum
    	{
    		get;
    		set;
    	}
    
    	/// <remarks/>
    	[XmlElement("NAME", Form = XmlSchemaForm.Unqualified)]
    	public string Name
    	{
    		get;
    		set;
    	}
    
    	/// <remarks/>
    	[XmlElement("BASE", typeof(object), Form = XmlSchemaForm.Unqualified)]
    	[XmlElement("PATCH", typeof(PatchReferenceFile), Form = XmlSchemaForm.Unqualified)]
    	public object Item
    	{
    		get;
    		set;
    	}
    
    	/// <remarks/>
    	[XmlElement("PRODUCTINFO", Form = XmlSchemaForm.Unqualified)]
    	public ProductInfo ProductInfo
    	{
    		get;
    		set;
    	}
    
    	/// <remarks/>
    	[XmlElement("VERIFYINFO", Form = XmlSchemaForm.Unqualified)]
    	public VerifyInfo[] VerifyInfos
    	{
    		get;
    		set;
    	}
    
    	/// <remarks/>
    	[XmlElement("SYSTEMFILE_DATA", Form = XmlSchemaForm.Unqualified)]
    	public SystemFolderFiles[] SystemFiles
    	{
    		get;
    		set;
    	}
    
    	/// <remarks/>
    	[XmlElement("REGISTRY_DATA", Form=XmlSchemaForm.Unqualified)]
    	public RegistryChecks[] RegistryChecks
    	{
    		get;
    		set;
    	}
    
    	/// <remarks/>
    	[XmlElement("INIFILE_DATA", Form=XmlSchemaForm.Unqualified)]
    	public IniFileChecks[] IniFileChecks
    	{
    		get;
    		set;
    	}
    
    	/// <remarks/>
    	[XmlElement("PATCH_INFO", Form=XmlSchemaForm.Unqualified)]
    	public PatchInfo PatchIdInfo
    	{
    		get;
    		set;
    	}
    }
    
    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd.exe", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public class PatchReferenceFile {
        
        private PatchType typeField;
        
        private string idField;
        
        private string descriptorField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public PatchType Type
        {
            get
            {
                return typeField;
            }
            set
            {
                typeField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Id
        {
            get
            {
                return idField;
            }
            set
            {
                idField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Descriptor
        {
            get
            {
                return descriptorField;
            }
            set
            {
                descriptorField = value;
            }
        }

        [System.SerializableAttribute()]
        [XmlTypeAttribute(AnonymousType=true)]
        public enum PatchType {
            
            /// <remarks/>
            mandatorypatch,
            
            /// <remarks/>
            addon,
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd.exe", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public class ProductInfo {
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("CONFIGSOURCEPATH", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string ConfigSourcePath
        {
            get;
            set;
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("PRODUCTNAMESECTIONNAME", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string ProductNameSectionName
        {
            get;
            set;
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("PRODUCTNAMEVALUENAME", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string ProductNameValueName
        {
            get;
            set;
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("PRODUCTNAME", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string ProductName
        {
            get;
            set;
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("VERSIONSECTIONNAME", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string VersionSectionName
        {
            get;
            set;
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("VERSIONVALUENAME", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string VersionValueName
        {
            get;
            set;
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("VERSIONCHARPOSITION", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string VersionCharPosition
        {
            get;
            set;
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("VERSION", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string Version
        {
            get;
            set;
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("TARGETDIRSECTIONNAME", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string TargetDirSectionName
        {
            get;
            set;
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("TARGETDIRVALUENAME", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string TargetDirValueName
        {
            get;
            set;
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("INSTALLTYPESECTIONNAME", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string InstallTypeSectionName
        {
            get;
            set;
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("INSTALLTYPEVALUENAME", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string InstallTypeValueName
        {
            get;
            set;
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("INSTALLTYPE", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string InstallType
        {
            get;
            set;
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("PRODUCTGUIDSECTIONNAME", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string ProductGuidSectionName
        {
            get;
            set;
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("PRODUCTGUIDVALUENAME", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string ProductGuidValueName
        {
            get;
            set;
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("PRODUCTGUID", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string ProductGuid
        {
            get;
            set;
        }

    	/// <summary>
    	/// Identifies the source for the product information, either: reg, ini or installer.
    	/// </summary>
    	[XmlAttribute("SOURCE")]
    	public ProductInfoSource Source
    	{
    		get;
    		set;
    	}

    	[System.SerializableAttribute()]
    	[XmlTypeAttribute(AnonymousType = true)]
    	public enum ProductInfoSource
    	{
    		reg,

    		ini,

    		installer
    	}
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd.exe", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public class VerifyInfo {
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("CONFIGSOURCEPATH", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string ConfigSourcePath
        {
            get;
            set;
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("INSTALLDIRSECTIONNAME", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string InstallDirSectionName
        {
            get;
            set;
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("INSTALLDIRVALUENAME", IsNullable=true,  Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public InstallDirValueName InstallDirValueName
        {
            get;
            set;
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("INSTALLDIRNAME", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string InstallDirName
        {
            get;
            set;
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("VERIFYFILEATTRIBUTES", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public object VerifyFileAttributes
        {
            get;
            set;
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("REFFILEDETAILS", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public FileDetails[] Files
        {
            get;
            set;
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public bool FixedInstallFolder
        {
            get;
            set;
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute("configsource")]
        public ConfigSource ConfigSourceType
        {
            get;
            set;
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool ConfigSourceSpecified
        {
            get;
            set;
        }

        [System.SerializableAttribute()]
        [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
        public enum ConfigSource {
            
            /// <remarks/>
            ini,
            
            /// <remarks/>
            reg,
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd.exe", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public class InstallDirValueName {
        private int deleteEndCharLengthField;
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public int DeleteEndCharLength
        {
            get
            {
                return this.deleteEndCharLengthField;
            }
            set
            {
                this.deleteEndCharLengthField = value;
            }
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool DeleteEndCharLengthSpecified {
            get;
            set;
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlTextAttribute()]
        public string Value
        {
            get;
            set;
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd.exe", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public class FileDetails {
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("FILENAME", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string FilePath
        {
            get;
            set;
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("VERSION", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string Version
        {
            get;
            set;
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("CHECKSUM", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string Checksum
        {
            get;
            set;
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("DESCRIPTION", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string Description
        {
            get;
            set;
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("CLSID")]
        public string[] CLSID
        {
            get;
            set;
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("REGISTERED")]
        public YesNo Registered
        {
            get;
            set;
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool RegisteredSpecified
        {
            get;
            set;
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlArrayAttribute("FEATURES")]
        [System.Xml.Serialization.XmlArrayItemAttribute("FEATURE", typeof(string), Form=XmlSchemaForm.Unqualified)]
        public string[] Features
        {
            get;
            set;
        }
    }

    /// <remarks/>
    [System.SerializableAttribute()]
    public enum YesNo {
        
        /// <remarks/>
        yes,
        
        /// <remarks/>
        no,
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd.exe", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public class SystemFolderFiles
    {
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("SYSTEMFILEDETAILS", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public FileDetails[] Files
        {
            get;
            set;
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string Dir
        {
            get;
            set;
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd.exe", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public class RegistryChecks {
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("REGKEY", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public RegistryKeysToQualify[] RegistryKeys
        {
            get;
            set;
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public RegistryCheckHive Hive
        {
            get;
            set;
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public bool HiveSpecified
        {
            get;
            set;
        }

        [System.SerializableAttribute()]
        [XmlTypeAttribute(AnonymousType = true)]
        public enum RegistryCheckHive {
            
            /// <remarks/>
            [SuppressMessage("Microsoft.Naming", "CA1709:IdentifiersShouldBeCasedCorrectly", MessageId = "HKLM", Justification = "Legacy naming, cannot be changed")]
            HKLM,
            
            /// <remarks/>
            [SuppressMessage("Microsoft.Naming", "CA1709:IdentifiersShouldBeCasedCorrectly", MessageId = "HKCR", Justification = "Legacy naming, cannot be changed")]
            HKCR,
            
            /// <remarks/>
            [SuppressMessage("Microsoft.Naming", "CA1709:IdentifiersShouldBeCasedCorrectly", MessageId = "HKCU", Justification = "Legacy naming, cannot be changed")]
            HKCU,

            /// <remarks/>
            [SuppressMessage("Microsoft.Naming", "CA1709:IdentifiersShouldBeCasedCorrectly", MessageId = "HKUSRS", Justification = "Legacy naming, cannot be changed")]
            HKUSRS,
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd.exe", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public class RegistryKeysToQualify {
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("KEYNAME", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string KeyName
        {
            get;
            set;
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("VALUE")]
        public ExpectedKeyValue[] Values
        {
            get;
            set;
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlArrayItemAttribute("FEATURE", Form=XmlSchemaForm.Unqualified)]
        public string[] FEATURES
        {
            get;
            set;
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd.exe", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public class IniFileChecks {
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("SECTION", Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public IniSectionChecks[] Sections
        {
            get;
            set;
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlAttributeAttribute()]
        public string FilePath
        {
            get;
            set;
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd.exe", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public class IniSectionChecks {
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("SECTIONNAME", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string Name
        {
            get;
            set;
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("VALUE")]
        public ExpectedKeyValue[] Values
        {
            get;
            set;
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlArrayAttribute("FEATURES")]
        [System.Xml.Serialization.XmlArrayItemAttribute("FEATURE", Form=XmlSchemaForm.Unqualified)]
        public string[] Features
        {
            get;
            set;
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd.exe", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    public class PatchInfo {
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("PATCHESKEYNAME", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string PatchesKeyName
        {
            get;
            set;
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("PATCHESVALUENAME", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string PatchesValueName
        {
            get;
            set;
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("PATCHKEYNAME", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string PatchKeyName
        {
            get;
            set;
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("PATCHVALUENAME", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string PatchValueName
        {
            get;
            set;
        }
    }

    /// <remarks/>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd.exe", "2.0.50727.3038")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true)]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="", IsNullable=false)]
    public class ExpectedKeyValue {
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("VALUENAME", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string Name
        {
            get;
            set;
        }
        
        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("VALUEDATA", Form=System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string Data
        {
            get;
            set;
        }
    }
}
namespace Agilent.IQ.Common
{
    public enum MsiInstallState
    {
    	NotUsed = -7,
    
    	/// <summary>
    	/// Invalid configuration data for the feature
    	/// </summary>
    	BadConfig = -6,
    
    	/// <summary>
    	/// Component or parent component is not properly registered
    	/// </summary>
    	Incomplete = -5,
    
    	/// <summary>
    	/// Source file or files could not be accessed
    	/// </summary>
    	SourceAbsent = -4,
    
    	/// <summary>
    	/// Additional data is required to define the state of the feature
    	/// </summary>
    	MoreData = -3,
    
    	/// <summary>
    	/// Invalid function argument supplied by caller
    	/// </summary>
    	InvalidArg = -2,
    
    	/// <summary>
    	/// Feature state is not known or an unsupported value is returned
    	/// </summary>
    	Unknown = -1,
    
    	Broken = 0,
    
    	/// <summary>
    	/// Feature is not installed and will be advertised on first use
    	/// </summary>
    	Advertised = 1,
    
    	/// <summary>
    	/// Feature is not available for use
    	/// </summary>
    	Absent = 2,
    
    	/// <summary>
    	/// Feature is locally installed, this is the preferred state for best performance
    	/// </summary>
    	Local = 3,
    
    	/// <summary>
    	/// Feature is available to be used, but must be accessed at the source(network)
    	/// </summary>
    	Source = 4,
    
    	Default = 5,
    }
}

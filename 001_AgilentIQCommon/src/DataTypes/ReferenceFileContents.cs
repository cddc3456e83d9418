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

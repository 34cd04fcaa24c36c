using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using BelneVel.Contracts.DeviceInfo;
using BelneVel.Contracts.OptionPackage;
using BelneVel.CoreUtil.Attributes;
using System.Xml.Serialization;

namespace BelneVel.Contracts.DeviceInfoService
{
    /// <summary>
    /// Collects the necessary information about an KSS option.
    /// Needs only to be set for base software options as otherwise (for python,
    /// external safety) the information is available through packer variables.
    /// </summary>
    [Serializable]
    [DataContract(Namespace = "BelneVel.Contracts")]
    [KnownType(typeof(FullOptionData))]
    public class OptionData
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="OptionData"/> class.
        /// </summary>
        public OptionData()
        {
            // All lists start empty so callers can add to them without null checks.
            this.UserAccessibleDirs = new List<DirTreeNode>();

            this.DependentOptions = new List<string>();
            this.Dependencies = new List<Dependency>();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="OptionData"/> class.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="version">The version.</param>
        public OptionData(string name, string version)
            : this()
        {
            this.Name = name;
            string versionName;
            // The input string is split into a Version and an appendix; the appendix text is kept
            // separately in VersionAppendix.
            this.Version = Version.ExtendedParse(version, out versionName);
            this.VersionAppendix = versionName;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="OptionData"/> class.
        /// </summary>
        /// <param name="source">The source.</param>
        public OptionData(OptionData source)
        {
            this.Name = source.Name;
            this.DisplayName = source.DisplayName;
            this.Version = source.Version;
            this.VersionAppendix = source.VersionAppendix;
            this.Customer = source.Customer;
            this.SchemaVersion = source.SchemaVersion;
            // Directory trees are deep copied through the DirTreeNode copy constructor; a null
            // list becomes an empty one.
            this.UserAccessibleDirs = source.UserAccessibleDirs != null ? source.UserAccessibleDirs.Select(n => new DirTreeNode(n)).ToList() : new List<DirTreeNode>();
            // Each dependency is copied through its own copy constructor, so the new option does
            // not share dependency objects with the source.
            this.Dependencies = source.Dependencies != null ? source.Dependencies.Select(d => new Dependency(d)).ToList() : new List<Dependency>();
            this.InstalledIntegrated = source.InstalledIntegrated;
            // ToList makes a new list of the same strings, so adding to or removing from one
            // option's list does not affect the other.
            this.DependentOptions = source.DependentOptions != null ? source.DependentOptions.ToList() : new List<string>();
            this.SupportedKrcVersion = source.SupportedKrcVersion;
            this.GenerateMd5 = source.GenerateMd5;
        }

        /// <summary>
        /// Gets the customer for whom this option was made (e.g. a company name).
        /// </summary>
        [DataMember(IsRequired = false, Order = 0)]
        public string Customer { [ExcludeFromAutomaticTest] get; [ExcludeFromAutomaticTest] set; }

        /// <summary>
        /// Gets a list of dependent options.
        /// E.g. a car simulator uses fieldbuses, therefor the car simulator option would link to the fieldbus option package name.
        /// </summary>
        /// <returns>List of dependent options.</returns>
        [DataMember(Order = 1)]
        [XmlArray]
        [Obsolete("Use Dependencies instead of DependentOptions")]
        public List<string> DependentOptions { get; set; }

        /// <summary>
        /// Gets the nice name of the option for display purpose
        /// which can contain non-ascii characters.
        /// </summary>
        /// <value>The display name.</value>
        [DataMember(Name = "DisplayName", IsRequired = false, Order = 2)]
        public string DisplayName { [ExcludeFromAutomaticTest] get; [ExcludeFromAutomaticTest] set; }

        /// <summary>
        /// Gets option's name (e.g. L29 for fieldbus AX_FAST).
        /// </summary>
        /// <value>The name of the package.</value>
        [DataMember(Name = "Name", IsRequired = true, Order = 3)]
        [XmlAttribute]
        public string Name { [ExcludeFromAutomaticTest] get; [ExcludeFromAutomaticTest] set; }

        /// <summary>
        /// Gets version of the schemantic of the option.xml that is used to capture the content of the device (ex. device.xml/devicesetup.xml) the option is installed on.
        /// </summary>
        /// <value>The schema version.</value>
        [DataMember(Name = "SchemaVersion", IsRequired = false, Order = 8)]
        public string SchemaVersion { [ExcludeFromAutomaticTest] get; [ExcludeFromAutomaticTest] set; }

        /// <summary>
        /// Gets the min version of KRC that this option package is suitable for.
        /// If this member is null or empty, any KRC version should be suitable.
        /// </summary>
        /// <value>The supported KRC version.</value>
        [DataMember(Name = "SupportedKRCVersion", IsRequired = false, Order = 4)]
        public string SupportedKrcVersion { [ExcludeFromAutomaticTest] get; [ExcludeFromAutomaticTest] set; }

        /// <summary>
        /// Gets the user accessible dirs.
        /// </summary>
        /// <value>The user accessible dirs.</value>
        [DataMember(Order = 5)]
        [XmlArray(ElementName = "UserAccessibleDirs", IsNullable = true)]
        [XmlArrayItem("Directory", typeof(DirTreeNode))]
        public List<DirTreeNode> UserAccessibleDirs { get; set; }

        /// <summary>
        /// Gets the version of the option.
        /// </summary>
        [DataMember(Name = "Version", IsRequired = true, Order = 6)]
        [XmlElement]
        public Version Version { [ExcludeFromAutomaticTest] get; [ExcludeFromAutomaticTest] set; }

        /// <summary>
        /// Gets the version appendix of a software override (hf07, sp01beta02).
        /// </summary>
        [DataMember(Name = "VersionAppendix", IsRequired = false, Order = 7)]
        public string VersionAppendix { [ExcludeFromAutomaticTest] get; [ExcludeFromAutomaticTest] set; }

        /// <summary>
        /// Gets a value indicating whether this instance is included/integrated in a cell delivery.
        /// </summary>
        [DataMember(Name = "InstalledIntegrated", IsRequired = false, Order = 9)]
        public bool InstalledIntegrated { get; set; }

        /// <summary>
        /// Gets a list of dependencies.
        /// </summary>
        [DataMember(Name = "Dependencies", IsRequired = false, Order = 11)]
        public List<Dependency> Dependencies { get; set; }

        /// <summary>
        /// Gets a value indicating whether the complete option's content should be protected by generating a file catalog and protecting that catalog with a checksum.
        /// </summary>
        [DataMember(Name = "GenerateMd5", IsRequired = false, Order = 12)]
        public bool GenerateMd5 { [ExcludeFromAutomaticTest] get; [ExcludeFromAutomaticTest] set; }

        /// <summary>
        /// Returns a <see cref="T:System.String"/> that represents the current <see cref="T:System.Object"/>.
        /// </summary>
        /// <returns>A <see cref="T:System.String"/> that represents the current <see cref="T:System.Object"/>.</returns>
        public override string ToString()
        {
            // A null Version or VersionAppendix leaves its place blank, e.g. "L29 ( )".
            return this.Name + " (" + this.Version + " " + this.VersionAppendix + ")";
        }

        /// <summary>
        /// The data contract serializer does not run constructors, so lists missing from the
        /// payload would stay null; this restores the empty-list invariant.
        /// </summary>
        [OnDeserialized]
        private void OnDeserialized(StreamingContext c)
        {
            if (this.UserAccessibleDirs == null)
            {
                this.UserAccessibleDirs = new List<DirTreeNode>();
            }

            if (this.DependentOptions == null)
            {
                this.DependentOptions = new List<string>();
            }

            if (this.Dependencies == null)
            {
                this.Dependencies = new List<Dependency>();
            }
        }

        /// <summary>
        /// This runs before members are read, so GenerateMd5 defaults to true when the payload
        /// omits it. A false value only survives if it is written explicitly.
        /// </summary>
        [OnDeserializing]
        private void OnDeserializing(StreamingContext c)
        {
            this.GenerateMd5 = true;
        }
    }
}

using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;
using BelneVel.CoreUtil.Attributes;

namespace BelneVel.Contracts.DeviceInfoService
{
    /// <summary>
    /// This class provides the device information for logging purpose.
    /// </summary>
    [Serializable]
    [DataContract(Namespace = "BelneVel.Contracts")]
    public class FullDeviceInfo : DeviceInfo
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FullDeviceInfo"/> class.
        /// </summary>
        public FullDeviceInfo()
        {
            this.Options = new List<OptionData>();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="FullDeviceInfo"/> class.
        /// </summary>
        /// <param name="id">The id.</param>
        public FullDeviceInfo(string id)
            : base(id)
        {
            this.Options = new List<OptionData>();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="FullDeviceInfo"/> class.
        /// </summary>
        /// <param name="id">The id.</param>
        /// <param name="cellId">The cell id.</param>
        public FullDeviceInfo(string id, string cellId)
            : base(id, cellId)
        {
            this.Options = new List<OptionData>();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="FullDeviceInfo"/> class.
        /// </summary>
        /// <param name="id">Id of the device</param>
        /// <param name="cellId">Id of the cell the device is in.</param>
        /// <param name="projectId">Id of the project.</param>
        /// <param name="projectDeviceId">Id of the device inside the given project.</param>
        public FullDeviceInfo(string id, string cellId, Guid projectId, [CanBeEmpty] string projectDeviceId)
            : base(id, cellId, projectId, projectDeviceId)
        {
            this.Options = new List<OptionData>();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="FullDeviceInfo"/> class.
        /// For developers-Tests.
        /// </summary>
        /// <param name="id">Id of the device</param>
        /// <param name="name">Name of the device (could be an empty string, if no name is present)</param>
        /// <param name="cellId">Id of the cell the device is in.</param>
        /// <param name="cellName">Name of the cell (could be an empty string, if no name is present)</param>
        /// <param name="projectId">Id of the active project.</param>
        /// <param name="projectName">Name of the active project (could be an empty string, if no name is present)</param>
        /// <param name="projectDeviceId">Id of the device inside the given project.</param>
        [UseAsMockUp]
        public FullDeviceInfo(string id, [CanBeEmpty]string name, string cellId, [CanBeEmpty]string cellName, Guid projectId, [CanBeEmpty]string projectName, [CanBeEmpty] string projectDeviceId)
            : base(id, cellId, projectId, projectDeviceId)
        {
            if (name == null)
            {
                throw new ArgumentNullException("name");
            }

            if (cellName == null)
            {
                throw new ArgumentNullException("cellName");
            }

            if (projectName == null)
            {
                throw new ArgumentNullException("projectName");
            }

            this.Name = name;
            this.CellName = cellName;
            this.CurrentProjectName = projectName;
            this.Options = new List<OptionData>();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="FullDeviceInfo"/> class.
        /// </summary>
        /// <param name="source">The source.</param>
        public FullDeviceInfo(DeviceInfo source)
            : base(source)
        {
            // Name is set to empty because a DeviceInfo source carries no name; the other extended
            // fields keep their defaults.
            this.Name = string.Empty;
            this.Options = new List<OptionData>();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="FullDeviceInfo"/> class.
        /// </summary>
        /// <param name="source">The source.</param>
        public FullDeviceInfo(FullDeviceInfo source)
            : base(source)
        {
            // The array is cloned so the copy and the source do not share one CellMembers
            // instance.
            this.CellMembers = source.CellMembers != null ? (string[])source.CellMembers.Clone() : null;
            this.HostName = source.HostName;
            this.Description = source.Description;
            this.Type = source.Type;
            this.Version = source.Version;
            this.Manufacturer = source.Manufacturer;
            this.FirmwareType = source.FirmwareType;
            this.FirmwareVersion = source.FirmwareVersion;
            this.FirmwareVersionAppendix = source.FirmwareVersionAppendix;
            this.Name = source.Name;
            this.Serialnumber = source.Serialnumber;
            this.CellName = source.CellName;
            this.CellDescription = source.CellDescription;
            this.CurrentProjectName = source.CurrentProjectName;
            this.CurrentProjectDescription = source.CurrentProjectDescription;
            this.RoboterType = source.RoboterType;
            this.RoboterAxesCount = source.RoboterAxesCount;
            this.ExternalAxesCount = source.ExternalAxesCount;
            // A new list is always created, so the copy never shares the source's option list,
            // even when the source list is null.
            this.Options = new List<OptionData>();

            if (source.Options == null)
            {
                return;
            }

            foreach (var sourceOptionData in source.Options)
            {
                // Only Name and Version are copied; the other OptionData fields such as
                // dependencies and directories are not carried into the clone.
                this.Options.Add(new OptionData { Name = sourceOptionData.Name, Version = sourceOptionData.Version });
            }
        }

        /// <summary>
        /// Gets the description of the cell.
        /// </summary>
        [DataMember]
        public string CellDescription { [ExcludeFromAutomaticTest] get; [ExcludeFromAutomaticTest] set; }

        /// <summary>
        /// Gets the members/robots that are contained in the same cell as this device.
        /// </summary>
        [DataMember]
        public string[] CellMembers { [ExcludeFromAutomaticTest] get; [ExcludeFromAutomaticTest] set; }

        /// <summary>
        /// Gets the name of the cell.
        /// Example: "CELL"
        /// Default: "CELL"
        /// </summary>
        [DataMember]
        public string CellName { [ExcludeFromAutomaticTest] get; [ExcludeFromAutomaticTest] set; }

        /// <summary>
        /// Gets the description of the current project.
        /// </summary>
        [DataMember]
        public string CurrentProjectDescription { [ExcludeFromAutomaticTest] get; [ExcludeFromAutomaticTest] set; }

        /// <summary>
        /// Gets the name of the current project.
        /// </summary>
        [DataMember]
        public string CurrentProjectName { [ExcludeFromAutomaticTest] get; [ExcludeFromAutomaticTest] set; }

        /// <summary>
        /// Gets the description of this device. This can be any description given by in the KSS Interface.
        /// Example: "DHCP"
        /// Default: Null
        /// </summary>
        [DataMember]
        public string Description { [ExcludeFromAutomaticTest] get; [ExcludeFromAutomaticTest] set; }

        /// <summary>
        /// Gets the number of the external axes available on this device.
        /// Example: 2
        /// Default: 0
        /// </summary>
        [DataMember]
        public int ExternalAxesCount { [ExcludeFromAutomaticTest] get; [ExcludeFromAutomaticTest] set; }

        /// <summary>
        /// Gets the firmware type of the device.
        /// Example: "KRC-2 x64"
        /// </summary>
        [DataMember]
        public string FirmwareType { [ExcludeFromAutomaticTest] get; [ExcludeFromAutomaticTest] set; }

        /// <summary>
        /// Gets the version of the firmware of this device.
        /// Example: "8.2.16"
        /// </summary>
        [DataMember]
        public string FirmwareVersion { [ExcludeFromAutomaticTest] get; [ExcludeFromAutomaticTest] set; }

        /// <summary>
        /// Gets the firmware version appendix.
        /// Example: "HF16"
        /// Default: "" (empty string)
        /// </summary>
        [DataMember]
        public string FirmwareVersionAppendix { [ExcludeFromAutomaticTest] get; [ExcludeFromAutomaticTest] set; }

        /// <summary>
        /// Gets the host name of the device.
        /// </summary>
        [DataMember]
        public string HostName { [ExcludeFromAutomaticTest] get; [ExcludeFromAutomaticTest] set; }

        /// <summary>
        /// Gets the name of the robot manufacturer.
        /// Default: Null
        /// </summary>
        [DataMember]
        public string Manufacturer { [ExcludeFromAutomaticTest] get; [ExcludeFromAutomaticTest] set; }

        /// <summary>
        /// Gets the name of this device. This can be any name given by in the KSS Interface.
        /// Example: "PC_IN"
        /// Default: Null
        /// </summary>
        [DataMember]
        public string Name { [ExcludeFromAutomaticTest] get; [ExcludeFromAutomaticTest] set; }

        /// <summary>
        /// Gets a list of installed options.
        /// </summary>
        [DataMember]
        public IList<OptionData> Options { [ExcludeFromAutomaticTest] get; [ExcludeFromAutomaticTest] set; }

        /// <summary>
        /// Gets the number of axes of the robot(s) of this device.
        /// Example: 6
        /// Default: 0
        /// </summary>
        [DataMember]
        public int RoboterAxesCount { [ExcludeFromAutomaticTest] get; [ExcludeFromAutomaticTest] set; }

        /// <summary>
        /// Gets the type of a robot, if any.
        /// Default: Null
        /// For MOCK-UP implementations: empty-string ""
        /// </summary>
        [DataMember]
        public string RoboterType { [ExcludeFromAutomaticTest] get; [ExcludeFromAutomaticTest] set; }

        /// <summary>
        /// Gets the serial number of this device.
        /// Example: "123456"
        /// Default: Null
        /// </summary>
        [DataMember]
        public string Serialnumber { [ExcludeFromAutomaticTest] get; [ExcludeFromAutomaticTest] set; }

        /// <summary>
        /// Gets the type of this device.
        /// Example: "PC INTERNAL"
        /// Default: Null
        /// </summary>
        [DataMember]
        public string Type { [ExcludeFromAutomaticTest] get; [ExcludeFromAutomaticTest] set; }

        /// <summary>
        /// Gets the version of this device.
        /// Example: "2.0"
        /// Default: Null
        /// </summary>
        [DataMember]
        public string Version { [ExcludeFromAutomaticTest] get; [ExcludeFromAutomaticTest] set; }

        /// <summary>
        /// Implements IClonable interface.
        /// </summary>
        /// <returns>A field-by-field clone of the original instance.</returns>
        public override object Clone()
        {
            // Clone goes through the copy constructor, so it copies exactly what that constructor
            // copies, including the shallow handling of Options.
            return new FullDeviceInfo(this);
        }

        /// <summary>
        /// Returns the device Version as System.Version object.
        /// </summary>
        /// <returns>Version as System.Version.</returns>
        public System.Version GetVersion()
        {
            var version = this.Version;

            if (string.IsNullOrEmpty(version))
            {
                return new System.Version(0, 0, 0, 0);
            }

            // A leading "v" or "V" is dropped, so "v2.0" parses as 2.0.
            if (version.StartsWith("v", StringComparison.OrdinalIgnoreCase))
            {
                version = version.Substring(1);
            }

            // System.Version needs two to four numeric parts; a value such as "2" or "2.0-beta"
            // throws here rather than returning a default.
            return new System.Version(version);
        }

        /// <summary>
        /// Returns a string for displaying.
        /// Concatenates name, host name and base address (ip address)
        /// To be used in GUI to display a name for display.
        /// Building:
        /// Name of the device (first if set)
        ///  ->  else Hostname if set
        ///     -> else "Id", if the id is no GUID
        /// Additionally, the ip will be added in brackets after concatenating the other values.
        /// </summary>
        /// <returns>The name for display.</returns>
        public string GetDisplayName()
        {
            var sb = new StringBuilder();

            // A Name of "0" is treated like an empty name and falls through to the host name.
            if (!string.IsNullOrEmpty(this.Name) && this.Name != "0")
            {
                sb.Append(this.Name);
            }
            else if (!string.IsNullOrEmpty(this.HostName))
            {
                // sb is still empty in this branch, so only the first path runs; the bracketed
                // form never applies to the host name.
                if (sb.Length == 0)
                {
                    sb.Append(this.HostName);
                }
                else
                {
                    sb.AppendFormat(" ({0})", this.HostName);
                }
            }
            else
            {
                Guid guid;

                // An Id is shown only when it is not a GUID, so generated identifiers never appear
                // as display names.
                if (!string.IsNullOrEmpty(this.Id) && !Guid.TryParse(this.Id, out guid))
                {
                    if (sb.Length == 0)
                    {
                        sb.Append(this.Id);
                    }
                    else
                    {
                        sb.AppendFormat(" ({0})", this.Id);
                    }
                }
            }

            if (!string.IsNullOrEmpty(this.BaseAddress))
            {
                if (sb.Length == 0)
                {
                    sb.Append(this.BaseAddress);
                }
                else
                {
                    sb.AppendFormat(" ({0})", this.BaseAddress);
                }
            }

            // Returns an empty string when no name, host, usable id or address is set.
            return sb.ToString();
        }

        /// <summary>
        /// Used for debugging purpose.
        /// </summary>
        /// <returns>String representation of the object.</returns>
        public override string ToString()
        {
            // The invariant culture keeps the debug text the same on every machine.
            return string.Format(CultureInfo.InvariantCulture, "DeviceDescription {{ ID:{0}, Name:{1}, Serialnumber:{2}, CellName:{3} }}", this.Id, this.Name, this.Serialnumber, this.CellName);
        }
    }
}

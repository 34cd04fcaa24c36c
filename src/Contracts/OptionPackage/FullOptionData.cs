namespace BelneVel.Contracts.OptionPackage
{
    using System;
    using System.Diagnostics;
    using System.Runtime.Serialization;

    using BelneVel.Contracts.DeviceInfoService;
    using BelneVel.CoreUtil.Attributes;

    /// <summary>
    /// Represents full option data
    /// </summary>
    [DataContract(Namespace = "BelneVel.Contracts")]
    public class FullOptionData : OptionData
    {
        #region Fields

        /// <summary>
        /// Adds the installed and downloadable flags and the supported target versions to
        /// OptionData. All three are optional members, so a sender that omits them leaves false,
        /// false and null. Error has no DataMember, so it stays on the local side only.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool isInstalled;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool canDownloaded;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string[] supportedTargetVersions;

        #endregion

        #region Constructors   

        /// <summary>
        /// Initializes a new instance of the <see cref = "FullOptionData" /> class.
        /// </summary>
        public FullOptionData()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref = "FullOptionData" /> class.
        /// </summary>
        /// <param name="optionData">The option data.</param>
        public FullOptionData(OptionData optionData)
            : base(optionData)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref = "FullOptionData" /> class as a copy of the given option data.
        /// </summary>
        /// <param name="optionData">The option data.</param>
        public FullOptionData(FullOptionData optionData) 
            : base(optionData)
        {
            // Copies the three serialized members; Error is not copied. SupportedTargetVersions is
            // assigned, not cloned, so both instances share one array and a change to an element
            // shows in both.
            CanDownloaded = optionData.CanDownloaded;
            IsInstalled = optionData.IsInstalled;
            SupportedTargetVersions = optionData.SupportedTargetVersions;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref = "FullOptionData" /> class with the given name and version.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="version">The version.</param>
        public FullOptionData(string name, string version) 
            : base(name, version)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref = "FullOptionData" /> class with the given name and version and additional flags.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="version">The version.</param>
        /// <param name="canDownloaded">Can the option be downloaded</param>
        /// <param name="isInstalled">Is the option installed</param>
        public FullOptionData(string name, string version, bool canDownloaded, bool isInstalled)
            : base(name, version)
        {
            // SupportedTargetVersions stays null with this constructor.
            CanDownloaded = canDownloaded;
            IsInstalled = isInstalled;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets a value indicating whether the option is installed or nor
        /// </summary>
        [DataMember(IsRequired = false)]
        public bool IsInstalled
        {
            [ExcludeFromAutomaticTest]
            get { return isInstalled; }

            [ExcludeFromAutomaticTest]
            set { isInstalled = value; }
        }

        /// <summary>
        /// Gets a value indicating whether the option can be downloaded or not 
        /// </summary>
        [DataMember(IsRequired = false)]
        public bool CanDownloaded
        {
            [ExcludeFromAutomaticTest]
            get { return canDownloaded; }

            [ExcludeFromAutomaticTest]
            set { canDownloaded = value; }
        }

        /// <summary>
        /// Gets a supported target version
        /// </summary>
        [DataMember(IsRequired = false)]
        public string[] SupportedTargetVersions
        {
            [ExcludeFromAutomaticTest]
            get { return supportedTargetVersions; }

            [ExcludeFromAutomaticTest]
            set { supportedTargetVersions = value; }
        }

        /// <summary>
        /// Gets or sets error which was raised during option centric check
        /// </summary>
        public Exception Error { get; set; }

        #endregion
    }
}

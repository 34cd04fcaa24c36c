namespace BelneVel.Contracts
{
    using System;
    using System.Diagnostics;
    using System.Globalization;
    using System.Runtime.Serialization;
    using BelneVel.CoreUtil.Attributes;

    /// <summary>
    /// Project information.
    /// </summary>
    [DataContract(Namespace = "BelneVel.Contracts")]
    public class ProjectInfo : IEquatable<ProjectInfo>
    {
        #region Fields

        /// <summary>
        /// Data contract for one project. ProjectId and Version are required members. Path and
        /// DeviceId have no DataMember, so they are not part of the serialized contract and are
        /// unset after deserialization. Equality and hashing leave out ProjectType and
        /// ProjectLeaseTime.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private DateTime activationDate;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private DateTime changedDate;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string description;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool isPinned;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string name;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private Guid projectId;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private Version version;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private ProjectType projectType;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string path;

        /// <summary>
        /// Given in minutes. Because the member is not required, it is 0 when a sender omits it.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int projectLeaseTime;
        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ProjectInfo" /> class.
        /// </summary>
        public ProjectInfo()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ProjectInfo"/> class.
        /// </summary>
        /// <param name="projectId">The project id.</param>
        /// <param name="version">The version.</param>
        [UseAsMockUp]
        public ProjectInfo(Guid projectId, Version version)
            : this(string.Empty, projectId, version)
        {
        }

        /// <summary>
        /// Initializes a new instance of <see cref="ProjectInfo" /> class.
        /// </summary>
        /// <param name="name">The project name.</param>
        /// <param name="projectId">The project id.</param>
        /// <param name="version">The version.</param>
        /// <exception cref="System.ArgumentNullException">name or version</exception>
        public ProjectInfo([CanBeEmpty]string name, Guid projectId, Version version)
        {
            // An empty name is allowed, and the two-argument constructor relies on that. Only null
            // is rejected.
            if (name == null)
            {
                throw new ArgumentNullException("name");
            }

            if (version == null)
            {
                throw new ArgumentNullException("version");
            }

            // All other members keep their defaults: the dates are DateTime.MinValue, the strings
            // are null and IsPinned is false.
            this.Name = name;
            this.ProjectId = projectId;
            this.Version = version;
        }

        /// <summary>
        /// Initializes a new instance of <see cref="ProjectInfo" /> class.
        /// </summary>
        /// <param name="projectInfo">The project information.</param>
        /// <exception cref="System.ArgumentNullException">projectInfo</exception>
        public ProjectInfo(ProjectInfo projectInfo)
        {
            if (projectInfo == null)
            {
                throw new ArgumentNullException("projectInfo");
            }

            // Every property is copied, including Path and DeviceId, which are not serialized.
            ActivationDate = projectInfo.ActivationDate;
            ChangedDate = projectInfo.ChangedDate;
            Description = projectInfo.Description;
            DeviceId = projectInfo.DeviceId;
            IsPinned = projectInfo.IsPinned;
            Name = projectInfo.Name;
            Path = projectInfo.Path;
            ProjectId = projectInfo.ProjectId;
            // The copy gets its own Version instance because Version has public setters, so
            // changing the copy's version leaves the source untouched. The source must have a
            // non-null Version, because the Version copy constructor reads its fields.
            Version = new Version(projectInfo.Version);
            ProjectType = projectInfo.ProjectType;
            ProjectLeaseTime = projectInfo.ProjectLeaseTime;
        }
        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the activation date.
        /// </summary>
        /// <value>The activation date.</value>
        [DataMember]
        public DateTime ActivationDate
        {
            [ExcludeFromAutomaticTest]
            get { return this.activationDate; }

            [ExcludeFromAutomaticTest]
            set { this.activationDate = value; }
        }

        /// <summary>
        /// Gets or sets the date when this project was changed the last time.
        /// </summary>
        /// <value>The changed date.</value>
        /// <remarks>If this date is greater than <see cref="ActivationDate" /> the project is considered as modified.</remarks>
        [DataMember]
        public DateTime ChangedDate
        {
            [ExcludeFromAutomaticTest]
            get { return this.changedDate; }

            [ExcludeFromAutomaticTest]
            set { this.changedDate = value; }
        }

        /// <summary>
        /// Gets or sets the description of the project.
        /// </summary>
        /// <value>the description of the project.</value>
        [DataMember]
        public string Description
        {
            [ExcludeFromAutomaticTest]
            get { return this.description; }

            [ExcludeFromAutomaticTest]
            set { this.description = value; }
        }

        /// <summary>
        /// Gets or sets the Id of the device this project is for.
        /// </summary>
        /// <value>The Id of the device.</value>
        public string DeviceId { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [is pinned].
        /// </summary>
        /// <value><c>true</c> if [is pinned]; otherwise, <c>false</c>.</value>
        [DataMember]
        public bool IsPinned
        {
            [ExcludeFromAutomaticTest]
            get { return this.isPinned; }

            [ExcludeFromAutomaticTest]
            set { this.isPinned = value; }
        }

        /// <summary>
        /// Gets or sets the display name of this project.
        /// </summary>
        /// <value>The name.</value>
        [DataMember]
        public string Name
        {
            [ExcludeFromAutomaticTest]
            get { return this.name; }

            [ExcludeFromAutomaticTest]
            set { this.name = value; }
        }

        /// <summary>
        /// Gets or sets the unique id of project.
        /// </summary>
        /// <value>The project id.</value>
        [DataMember(IsRequired = true)]
        public Guid ProjectId
        {
            [ExcludeFromAutomaticTest]
            get { return this.projectId; }

            [ExcludeFromAutomaticTest]
            set { this.projectId = value; }
        }

        /// <summary>
        /// Gets or sets the version of project.
        /// </summary>
        /// <value>The version.</value>
        [DataMember(IsRequired = true)]
        public Version Version
        {
            [ExcludeFromAutomaticTest]
            get { return this.version; }

            [ExcludeFromAutomaticTest]
            set { this.version = value; }
        }

        /// <summary>
        /// Gets or sets the type of the project.
        /// </summary>
        /// <value>The type of the project.</value>
        [DataMember(IsRequired = false)]
        public ProjectType ProjectType
        {
            [ExcludeFromAutomaticTest]
            get { return this.projectType; }

            [ExcludeFromAutomaticTest]
            set { this.projectType = value; }
        }

        /// <summary>
        /// Gets or sets the path of the project.
        /// </summary>
        /// <value>The project's path</value>
        public string Path
        {
            [ExcludeFromAutomaticTest]
            get { return this.path; }

            [ExcludeFromAutomaticTest]
            set { this.path = value; }
        }

        /// <summary>
        /// Gets or sets the project's lease time
        /// </summary>
        /// <value>The lease time of the project in min</value>
        [DataMember(IsRequired = false)]
        public int ProjectLeaseTime
        {
            [ExcludeFromAutomaticTest]
            get { return this.projectLeaseTime; }

            [ExcludeFromAutomaticTest]
            set { this.projectLeaseTime = value; }
        }
        #endregion

        #region Operators

        /// <summary>
        /// Implements the operator ==.
        /// </summary>
        /// <param name="projectInfo1">The first project information.</param>
        /// <param name="projectInfo2">The second project information.</param>
        /// <returns>The result of the operator.</returns>
        public static bool operator ==([CanBeNull]ProjectInfo projectInfo1, [CanBeNull]ProjectInfo projectInfo2)
        {
            if (ReferenceEquals(projectInfo1, projectInfo2))
            {
                return true;
            }

            if (ReferenceEquals(projectInfo1, null) || ReferenceEquals(projectInfo2, null))
            {
                return false;
            }

            return projectInfo1.Equals(projectInfo2);
        }

        /// <summary>
        /// Implements the operator !=.
        /// </summary>
        /// <param name="projectInfo1">The first project information.</param>
        /// <param name="projectInfo2">The second project information.</param>
        /// <returns>The result of the operator.</returns>
        public static bool operator !=([CanBeNull]ProjectInfo projectInfo1, [CanBeNull]ProjectInfo projectInfo2)
        {
            return !(projectInfo1 == projectInfo2);
        }
        #endregion

        #region Methods

        /// <summary>
        /// Determines whether the specified <see cref="object" /> is equal to this instance.
        /// </summary>
        /// <param name="obj">The <see cref="object" /> to compare with this instance.</param>
        /// <returns>
        ///   <c>true</c> if the specified <see cref="object" /> is equal to this instance; otherwise, <c>false</c>.
        /// </returns>
        public override bool Equals([CanBeNull]object obj)
        {
            return this.Equals(obj as ProjectInfo);
        }

        /// <summary>
        /// Returns a hash code for this instance.
        /// </summary>
        /// <returns>
        /// A hash code for this instance, suitable for use in hashing algorithms and data structures like a hash table. 
        /// </returns>
        [return: Range(int.MinValue, int.MaxValue)]
        public override int GetHashCode()
        {
            // Combines the member hashes with XOR, starting from -1, and skips null members. It
            // covers the same members Equals compares, so equal instances hash alike. XOR does not
            // depend on order, so swapping two strings (for example Name and Path) gives the same
            // hash while Equals still tells the two instances apart.
            int result = -1;
            result ^= this.ActivationDate.GetHashCode();
            result ^= this.ChangedDate.GetHashCode();
            if (this.Description != null)
            {
                result ^= this.Description.GetHashCode();
            }

            if (this.DeviceId != null)
            {
                result ^= this.DeviceId.GetHashCode();
            }

            result ^= this.IsPinned.GetHashCode();
            if (this.Name != null)
            {
                result ^= this.Name.GetHashCode();
            }

            if (this.Path != null)
            {
                result ^= this.Path.GetHashCode();
            }

            result ^= ProjectId.GetHashCode();
            if (Version != null)
            {
                result ^= Version.GetHashCode();
            }

            return result;
        }

        /// <summary>
        /// Returns a <see cref="string" /> that represents this instance.
        /// </summary>
        /// <returns>
        /// A <see cref="string" /> that represents this instance.
        /// </returns>
        public override string ToString()
        {
            // A null Name or Version becomes empty text. The invariant culture keeps the output
            // the same under every UI culture. For example, Name "Cell" with Version 1.2.3 gives
            // "Cell V1.2.3", and when both are null the result is " V".
            return String.Format(CultureInfo.InvariantCulture, "{0} V{1}", Name, Version);
        }

        /// <summary>
        /// Indicates whether the current object is equal to another object of the same type.
        /// </summary>
        /// <param name="other">An object to compare with this object.</param>
        /// <returns>
        /// true if the current object is equal to the <paramref name="other"/> parameter; otherwise, false.
        /// </returns>
        public bool Equals([CanBeNull]ProjectInfo other)
        {
            if (other == null)
            {
                return false;
            }

            // These checks make a null member here match only a null member on the other side. The
            // opposite case, a value here and null there, is left to the Equals calls in the final
            // expression.
            if ((Name == null) && (other.Name != null))
            {
                return false;
            }

            if ((Path == null) && (other.Path != null))
            {
                return false;
            }

            if ((Version == null) && (other.Version != null))
            {
                return false;
            }

            if ((Description == null) && (other.Description != null))
            {
                return false;
            }

            if ((DeviceId == null) && (other.DeviceId != null))
            {
                return false;
            }

            // DateTime.Equals compares ticks only, so the same instant with a different Kind still
            // counts as equal.
            return ((Name == null || Name.Equals(other.Name))
                && ProjectId.Equals(other.ProjectId)
                && (Path == null || Path.Equals(other.Path))
                && (Version == null || Version.Equals(other.Version))
                && (Description == null || Description.Equals(other.Description))
                && (DeviceId == null || DeviceId.Equals(other.DeviceId))
                && ActivationDate.Equals(other.ActivationDate)
                && ChangedDate.Equals(other.ChangedDate)
                && IsPinned.Equals(other.IsPinned));
        }
        #endregion
    }
}

namespace BelneVel.Contracts
{
    using System;
    using System.Diagnostics;
    using System.Globalization;
    using System.Resources;
    using System.Runtime.Serialization;
    using System.Text.RegularExpressions;
    using System.Xml.Serialization;

    using BelneVel.CoreUtil.Attributes;

    /// <summary>
    /// This class represents the version of a software or project. The class itself is a immutable object
    /// it should be done the same way as the System.Version class.
    /// </summary>
    [Serializable]
    [DataContract(Namespace = "BelneVel.Contracts")]
    public class Version : IEquatable<Version>
    {

        #region Static Fields
        /// <summary>
        /// Pattern used by ExtendedParse. Major and Minor are required; Build and Revision are
        /// optional. Any run of v or V may come first, and whatever follows the numbers after
        /// optional whitespace becomes the appendix. IgnorePatternWhitespace lets the pattern span
        /// several lines, so a literal space must be written as \s. ExplicitCapture keeps only the
        /// named groups. Example: "V2.0.1 Alpha" gives Major 2, Minor 0, Build 1, Revision -1 and
        /// appendix "Alpha".
        /// </summary>
        private static readonly Regex versionRegex = new Regex(@"^(?<Prefix>[vV]+)?
                                                  (?<Major>\d+)
                                                  (\.(?<Minor>\d+))
                                                  (\.(?<Build>\d+))?
                                                  (\.(?<Revision>\d+))?
                                         			  (\s*)(?<Appendix>.+)?$", RegexOptions.Compiled | RegexOptions.IgnorePatternWhitespace | RegexOptions.ExplicitCapture);
        #endregion

        #region Fields

        /// <summary>
        /// A value of -1 in Build or Revision means that component is absent; Major and Minor are
        /// always present. This marker drives ToString, ToSystemVersion and Equals, so 1.2 and
        /// 1.2.0 are different versions. DataMember Order fixes the serialized element order as
        /// Build, Major, Minor, Revision, and changing it changes the wire format.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int build;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int major;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int minor;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int revision;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the<see cref="Version" /> class.
        /// </summary>
        public Version()
        {
            // set default values
            Build = -1;
            // The defaults describe version 0.0, with Build and Revision absent.
            Revision = -1;
            Major = 0;
            Minor = 0;
        }

        /// <summary>
        /// Initializes a new instance of <see cref="Version" /> class.
        /// </summary>
        /// <param name="systemVersion">The system version.</param>
        /// <exception cref="System.ArgumentNullException">systemVersion</exception>
        public Version(System.Version systemVersion)
            : this()
        {
            if (systemVersion == null)
            {
                throw new ArgumentNullException("systemVersion");
            }

            // System.Version also reports -1 for an undefined build or revision, so absence
            // carries over unchanged. For example, new System.Version(1, 2) becomes 1.2 here.
            Build = systemVersion.Build;
            Revision = systemVersion.Revision;
            Major = systemVersion.Major;
            Minor = systemVersion.Minor;
        }

        /// <summary>
        /// Initializes a new instance of <see cref="Version" /> class.
        /// </summary>
        /// <param name="version">The version given by 'Version' DTO object.</param>
        public Version(Version version)
        {
            // version must not be null, because its fields are read directly.
            Build = version.Build;
            Revision = version.Revision;
            Major = version.Major;
            Minor = version.Minor;
        }

        /// <summary>
        /// Initializes a new instance of <see cref="Version" /> class.
        /// </summary>
        /// <param name="version">The version as string.</param>
        /// <exception cref="System.ArgumentNullException"><paramref name="version" /> is <c>null</c>.</exception>
        /// <exception cref="System.ArgumentOutOfRangeException"><paramref name="version" /> contains not the expected number of parts.</exception>
        /// <exception cref="System.FormatException"><paramref name="version" />contains invalid information.</exception>
        public Version([CanBeEmpty]string version)
        {
            if (version == null)
            {
                throw new ArgumentNullException("version");
            }

            // set default values
            this.Build = -1;
            this.Revision = -1;

            // After the null check, only the empty string reaches this branch, and it gives 0.0.
            if (String.IsNullOrEmpty(version))
            {
                Major = 0;
                Minor = 0;
            }
            else
            {
                string[] arr = version.Split('.');
                int length = arr.Length;
                if ((length < 2) || (length > 4))
                {
                    throw new ArgumentOutOfRangeException("version");
                }

                Major = int.Parse(arr[0], CultureInfo.InvariantCulture);
                Minor = int.Parse(arr[1], CultureInfo.InvariantCulture);
                //!< If the string does contain more parts set the building number
                if (length > 2)
                {
                    Build = int.Parse(arr[2], CultureInfo.InvariantCulture);
                    //!< if there are four parts set the revision number.
                    if (length == 4)
                    {
                        Revision = int.Parse(arr[3], CultureInfo.InvariantCulture);
                    }
                }
            }
        }

        /// <summary>
        /// Initializes a new instance of <see cref="Version" /> class.
        /// </summary>
        /// <param name="major">The major version number.</param>
        /// <param name="minor">The minor version number.</param>
        /// <param name="build">The build version number or -1.</param>
        /// <param name="revision">The revision version number or -1</param>
        [UseAsMockUp]
        public Version([CanBeZero]int major, [CanBeZero]int minor, [Range(-1, int.MaxValue)]int build, [Range(-1, int.MaxValue)]int revision)
        {
            if (major < 0)
            {
                throw new ArgumentOutOfRangeException("major", major, "Must be >=0");
            }

            if (minor < 0)
            {
                throw new ArgumentOutOfRangeException("minor", minor, "Must be >=0");
            }

            if (build < -1)
            {
                throw new ArgumentOutOfRangeException("build", build, "Must be >=-1");
            }

            if (revision < -1)
            {
                throw new ArgumentOutOfRangeException("revision", revision, "Must be >=-1");
            }

            Major = major;
            Minor = minor;
            Build = build;
            Revision = revision;
        }
        #endregion

        #region Properties

        /// <summary>
        /// Gets build.
        /// </summary>
        [XmlAttribute]
        [DataMember(Order = 1)]
        public int Build
        {
            [return: Range(-1, int.MaxValue)]
            get { return build; }

            [ExcludeFromAutomaticTest]
            set { build = value; }
        }

        /// <summary>
        /// Gets major version.
        /// </summary>
        [XmlAttribute]
        [DataMember(Order = 2)]
        public int Major
        {
            [return: CanBeZero]
            get { return major; }

            [ExcludeFromAutomaticTest]
            set { major = value; }
        }

        /// <summary>
        /// Gets minor version.
        /// </summary>
        [XmlAttribute]
        [DataMember(Order = 3)]
        public int Minor
        {
            [return: CanBeZero]
            get { return minor; }

            [ExcludeFromAutomaticTest]
            set { minor = value; }
        }

        /// <summary>
        /// Gets revision.
        /// </summary>
        [XmlAttribute]
        [DataMember(Order = 4)]
        public int Revision
        {
            [return: Range(-1, int.MaxValue)]
            get { return revision; }

            [ExcludeFromAutomaticTest]
            set { revision = value; }
        }
        #endregion

        #region Operators

        /// <summary>
        /// Implements the operator ==.
        /// </summary>
        /// <param name="version1">The version1.</param>
        /// <param name="version2">The version2.</param>
        /// <returns>The result of the operator ==.</returns>
        public static bool operator ==([CanBeNull]Version version1, [CanBeNull]Version version2)
        {
            if (ReferenceEquals(version1, version2))
            {
                return true;
            }

            if (ReferenceEquals(version1, null) || ReferenceEquals(version2, null))
            {
                return false;
            }

            return version1.Equals(version2);
        }

        /// <summary>
        /// Implements the operator !=.
        /// </summary>
        /// <param name="version1">The version1.</param>
        /// <param name="version2">The version2.</param>
        /// <returns>The result of operator !=.</returns>
        public static bool operator !=([CanBeNull]Version version1, [CanBeNull]Version version2)
        {
            return !(version1 == version2);
        }
        #endregion

        #region Methods

        /// <summary>
        /// Parse the specified version string containing also appendix text.
        /// e.g. V2.0.0.0 Alpha
        /// </summary>
        /// <param name="versionString">The version string to parse.</param>
        /// <param name="appendix">The appendix.</param>
        /// <returns>The parsed version.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="versionString" /> is <c>null</c>.</exception>
        public static Version ExtendedParse([CanBeEmpty, ValidString("1.0.0.0")]string versionString, [CanBeEmpty, CanBeNull] out string appendix)
        {
            return ExtendedParse(versionString, null, out appendix);
        }

        /// <summary>
        /// Parse the specified version string containing also appendix text.
        /// e.g. V2.0.0.0 Alpha
        /// </summary>
        /// <param name="versionString">The version string to parse.</param>
        /// <param name="revision">The revision number given by external source if it is not contained in <paramref name="versionString" />.</param>
        /// <param name="appendix">The appendix.</param>
        /// <returns>The parsed version.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="versionString" /> is <c>null</c>.</exception>
        public static Version ExtendedParse([CanBeEmpty, ValidString("1.0.0.0")]string versionString, [CanBeEmpty, CanBeNull] string revision, [CanBeNull] out string appendix)
        {
            if (versionString == null)
            {
                throw new ArgumentNullException("versionString");
            }

            // A string the pattern does not match yields 0.0 with appendix null instead of an
            // exception; only a null string throws.
            var result = new Version();
            appendix = null;
            Match match = versionRegex.Match(versionString);
            if (match.Success)
            {
                if (match.Groups["Major"].Success)
                {
                    // The pattern limits the groups to digits but not their length, so an overlong
                    // number still makes int.Parse throw OverflowException.
                    result.Major = int.Parse(match.Groups["Major"].Value);
                }

                if (match.Groups["Minor"].Success)
                {
                    result.Minor = int.Parse(match.Groups["Minor"].Value);
                }

                if (match.Groups["Build"].Success)
                {
                    result.Build = int.Parse(match.Groups["Build"].Value);
                }

                // Example: ExtendedParse("2.0.1", "7", out a) gives 2.0.1.7. An external revision
                // that does not parse as an int is ignored. With "2.0" and "7", Revision becomes 7
                // while Build stays -1. ToString and ToSystemVersion then drop the revision, but
                // Equals still compares it.
                if (match.Groups["Revision"].Success)
                {
                    //!< if revision is contained in versionString then revision has higher priority
                    result.Revision = int.Parse(match.Groups["Revision"].Value);
                }
                else if (!String.IsNullOrEmpty(revision))
                {
                    //!< revision is not contained in versionString, but from external source
                    int revisionValue;
                    if (int.TryParse(revision, out revisionValue))
                    {
                        result.Revision = revisionValue;
                    }
                }

                if (match.Groups["Appendix"].Success)
                {
                    // \s* takes the whitespace first, so "2.0 Beta" gives the appendix "Beta", and
                    // "2.0 " leaves it null.
                    appendix = match.Groups["Appendix"].Value;
                }
            }

            return result;
        }

        /// <summary>
        /// Parses the specified version text.
        /// </summary>
        /// <exception cref="System.ArgumentNullException"><paramref name="version" /> is <c>null</c>.</exception>
        /// <exception cref="System.ArgumentOutOfRangeException"><paramref name="version" /> contains not the expected number of parts.</exception>
        /// <exception cref="System.FormatException"><paramref name="version" /> contains invalid information.</exception>
        /// <param name="version">The version.</param>
        /// <returns>The version.</returns>
        public static Version Parse([CanBeEmpty][ValidString("1.0.0.0")]string version)
        {
            return new Version(version);
        }

        /// <summary>
        /// Converts to system version.
        /// </summary>
        /// <param name="version">The version to convert.</param>
        /// <returns>The system version.</returns>
        /// <exception cref="System.ArgumentNullException">version</exception>
        public static System.Version ToSystemVersion(Version version)
        {
            if (version == null)
            {
                throw new ArgumentNullException("version");
            }

            // create parameter dependend version
            if (version.Build < 0)
            {
                // Build is checked before Revision so that -1 never reaches the System.Version
                // constructors, which reject negative components. A Revision set without a Build
                // is dropped here.
                return new System.Version(version.Major, version.Minor);
            }

            if (version.Revision < 0)
            {
                return new System.Version(version.Major, version.Minor, version.Build);
            }

            return new System.Version(version.Major, version.Minor, version.Build, version.Revision);
        }

        /// <summary>
        /// Determines whether the specified <see cref="object" /> is equal to this instance.
        /// </summary>
        /// <param name="obj">The <see cref="object" /> to compare with this instance.</param>
        /// <returns><c>true</c> if the specified <see cref="object" /> is equal to this instance otherwise, <c>false</c>.</returns>
        public override bool Equals([CanBeNull]object obj)
        {
            var version = obj as Version;
            if (version != null)
            {
                return Equals(version);
            }

            return false;
        }

        /// <summary>
        /// Returns a hash code for this instance.
        /// </summary>
        /// <returns>On hash code for this instance.</returns>
        [return: Range(int.MinValue, int.MaxValue)]
        public override int GetHashCode()
        {
            // 4 bit major|8 bit minor|8 bit build|12 bit rev
            return ((Major & 0xF) << 28)
                | ((Minor & 0xFF) << 20)
                | ((Build & 0xFF) << 12)
                | (Revision & 0xFFF);
        }

        /// <summary>
        /// Returns a <see cref="string" /> that represents this instance.
        /// </summary>
        /// <returns>A <see cref="string" /> that represents this instance.</returns>
        public override string ToString()
        {
            if (Build == -1)
            {
                return ToString(2);
            }

            if (Revision == -1)
            {
                return ToString(3);
            }

            return ToString(4);
        }

        /// <summary>
        /// Converts the numeric value of the current Version object to its equivalent string representation. A specified count indicates the number of components to return.
        /// </summary>
        /// <param name="fieldCount">The number of components to return. The <paramref name="fieldCount" /> ranges from 0 to 4.</param>
        /// <returns>A <see cref="string" /> that represents this instance.</returns>
        /// <exception cref="ArgumentException">fieldCount</exception>
        [Throws(typeof(ArgumentException))]
        [return: CanBeEmpty]
        public string ToString([Range(0, 4)]int fieldCount)
        {
            // A count wider than the present components throws, and the message names the largest
            // count allowed. For example, ToString(3) on 1.2 reports a range of 0 to 2. Counts
            // below 0 or above 4 also fall into the default branch and throw.
            switch (fieldCount)
            {
                case 0:
                    return string.Empty;
                case 1:
                    return Major.ToString(CultureInfo.InvariantCulture);
                case 2:
                    return Major + "." + Minor;
                default:
                    {
                        if (Build == -1)
                        {
                            throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, "Argument must be between {0} and {1}.", "0", "2"), "fieldCount");
                        }

                        if (fieldCount == 3)
                        {
                            return Major + "." + Minor + "." + Build;
                        }

                        if (Revision == -1)
                        {
                            throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, "Argument must be between {0} and {1}.", "0", "3"), "fieldCount");
                        }

                        if (fieldCount != 4)
                        {
                            throw new ArgumentException(string.Format(CultureInfo.CurrentCulture, "Argument must be between {0} and {1}.", "0", "4"), "fieldCount");
                        }

                        return Major + "." + Minor + "." + Build + "." + Revision;
                    }
            }
        }

        /// <summary>
        /// Creates the system version out of given 'Version' DTO object.
        /// </summary>
        /// <returns>The system version.</returns>
        public System.Version ToSystemVersion()
        {
            return ToSystemVersion(this);
        }

        /// <summary>
        /// Indicates whether the current object is equal to another object of the same type.
        /// </summary>
        /// <param name="other">An object to compare with this object.</param>
        /// <returns><c>true</c> if the current object is equal to the <paramref name="other" /> parameter; otherwise, <c>false</c>.</returns>
        public bool Equals([CanBeNull]Version other)
        {
            if (other == null)
            {
                return false;
            }

            //!< first compare the versions numbers
            if (Major != other.Major)
            {
                return false;
            }

            if (Minor != other.Minor)
            {
                return false;
            }

            if (Build != other.Build)
            {
                return false;
            }

            // All four components are compared, including the -1 markers.
            return Revision == other.Revision;
        }
        #endregion
    }
}

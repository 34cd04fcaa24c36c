/*
 * Pairs a ProjectInfo with its PackageState as a data contract, and ResponseGetPackageStates
 * returns these pairs in a list. The checking constructor rejects null for either part. A data
 * contract serializer fills the two DataMember properties without running any constructor, though,
 * so a deserialized instance may hold null in either, and so may one built with the parameterless
 * constructor.
 */
using System;
using System.Diagnostics;
using System.Runtime.Serialization;
using BelneVel.CoreUtil.Attributes;

namespace BelneVel.Contracts.DeviceInfoService
{
    [DataContract(Namespace = @"BelneVel.Contracts")]
    public class PackageStateInfo
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private PackageState packageState;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private ProjectInfo projectInfo;

        public PackageStateInfo()
        {
        }

        /// <summary>
        /// Wraps projectState in a new PackageState and delegates to the checking constructor, so
        /// only a null projectInfo can fail its checks.
        /// </summary>
        [UseAsMockUp]
        public PackageStateInfo(
            ProjectInfo projectInfo,
            ProjectState projectState)
            : this(
                projectInfo, new PackageState(projectState))
        {
        }

        public PackageStateInfo(
            ProjectInfo projectInfo,
            PackageState packageState)
        {
            if (projectInfo == null)
            {
                throw new ArgumentNullException("projectInfo");
            }

            if (packageState == null)
            {
                throw new ArgumentNullException("packageState");
            }

            // Both values go through the public setters, which write the debugger-hidden fields
            // that serialization also reads.
            ProjectInfo = projectInfo;
            PackageState = packageState;
        }

        [DataMember]
        public PackageState PackageState
        {
            [ExcludeFromAutomaticTest]
            get
            {
                return packageState;
            }

            [ExcludeFromAutomaticTest]
            set
            {
                packageState = value;
            }
        }

        [DataMember]
        public ProjectInfo ProjectInfo
        {
            [ExcludeFromAutomaticTest]
            get
            {
                return projectInfo;
            }

            [ExcludeFromAutomaticTest]
            set
            {
                projectInfo = value;
            }
        }
    }
}

using System.Runtime.Serialization;

namespace BelneVel.Contracts.DeviceInfoService
{
    /// <summary>
    /// Describes if and what kind of data will be restored to retain the robots kinematics.
    /// </summary>
    [DataContract(Namespace = "BelneVel.Contracts")]
    public class KinematicProperties
    {
        /// <summary>
        /// Gets the description.
        /// </summary>
        [DataMember]
        public string Description { get; set; }

        /// <summary>
        /// Gets the name.
        /// </summary>
        [DataMember]
        public string Name { get; set; }

        /// <summary>
        /// Gets a value indicating whether [restore kinematics].
        /// </summary>
        /// <value><c>true</c> if [restore kinematics]; otherwise, <c>false</c>.</value>
        [DataMember]
        public bool RestoreData { get; set; }
    }
}

/*
 * Serializable dependency kinds; each member's display text is looked up in Resources under a key
 * equal to its name. Its contract namespace is BelneVel.Contracts.Archive.
 */
using System.Runtime.Serialization;

using BelneVel.CoreUtil.Attributes;
using BelneVel.Contracts.Properties;

using JetBrains.Annotations;

namespace BelneVel.Contracts.DeviceInfo
{
  [DataContract(Namespace = "BelneVel.Contracts.Archive")]
  public enum DependencyType
  {
    [LocalizedDescription("Application", typeof(Resources)), EnumMember]
    Application,
    [LocalizedDescription("Option", typeof(Resources)), EnumMember]
    Option,
    [LocalizedDescription("EitherOptions", typeof(Resources)), EnumMember]
    EitherOptions,
  }
}

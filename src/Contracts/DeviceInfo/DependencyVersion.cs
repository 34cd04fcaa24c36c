using System;
using System.Runtime.Serialization;
using JetBrains.Annotations;

namespace BelneVel.Contracts.DeviceInfo
{
  [DataContract(Namespace = "BelneVel.Contracts")]
  public class DependencyVersion
  {
    public DependencyVersion()
    {
    }

    /// <summary>
    /// Copy constructor. The members are a bool and a string, so a member-wise copy gives an
    /// independent instance.
    /// </summary>
    public DependencyVersion([NotNull] DependencyVersion dependencyVersion)
    {
      if (dependencyVersion == null)
      {
        throw new ArgumentNullException(nameof(dependencyVersion));
      }

      // Immutable data is simply copied
      IsSupported = dependencyVersion.IsSupported;
      Version = dependencyVersion.Version;
    }

    /// <summary>
    /// A dependency version is supported if it fits the dependency range.
    /// </summary>
    [DataMember]
    public bool IsSupported { get; set; }

    /// <summary>
    /// The dependency version.
    /// </summary>
    [DataMember]
    public string Version { get; set; }
  }
}

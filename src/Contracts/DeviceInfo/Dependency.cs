/*
 * Describes one dependency by its type, identifier and supported versions. The copy constructor
 * deep-copies the version list. Both construction and deserialization set Versions to a list
 * instead of leaving it null.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.Serialization;
using JetBrains.Annotations;

namespace BelneVel.Contracts.DeviceInfo
{
  [DataContract(Namespace = "BelneVel.Contracts")]
  [DebuggerDisplay("Type = {DependencyType} Identifier = {Identifier}")]
  public class Dependency
  {
    public Dependency()
    {
      Versions = new List<DependencyVersion>();
    }

    public Dependency([NotNull] Dependency source)
    {
      if (source == null)
      {
        throw new ArgumentNullException(nameof(source));
      }

      DependencyType = source.DependencyType;
      Identifier = source.Identifier;
      IgnoreDependencyInWoVOptionManagement = source.IgnoreDependencyInWoVOptionManagement;
      // Each version goes through DependencyVersion's copy constructor, so changes to the copy's
      // versions leave the source untouched. A null source list becomes an empty one.
      Versions = source.Versions?.Select(v => new DependencyVersion(v)).ToList()
                 ?? new List<DependencyVersion>();
    }

    [DataMember]
    public DependencyType DependencyType { get; set; }

    [DataMember]
    public string Identifier { get; set; }

    /// <summary>
    /// The supported versions.
    /// </summary>
    [DataMember]
    public List<DependencyVersion> Versions { get; set; }

    [DataMember]
    public bool IgnoreDependencyInWoVOptionManagement { get; set; }

    /// <summary>
    /// The data contract serializer does not run constructors, so without this hook a message
    /// without Versions would leave the list null.
    /// </summary>
    [OnDeserialized]
    private void OnDeserialized(StreamingContext c)
    {
      if (Versions == null)
      {
        Versions = new List<DependencyVersion>();
      }
    }
  }
}

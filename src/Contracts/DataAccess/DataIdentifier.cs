/*
 * Identifies a piece of data by a Name and a Path, which FullName joins with Path.Combine. Equals
 * and GetHashCode both treat the two parts case-insensitively under the invariant culture, so two
 * identifiers that differ only in letter case fall into the same hash bucket and compare equal.
 * The constructors reject null parts but allow empty ones.
 */
using System;
using System.IO;
using System.Runtime.Serialization;
using JetBrains.Annotations;
using BelneVel.CoreUtil.Attributes;

namespace BelneVel.Contracts.DataAccess
{
  [DataContract(Namespace = "BelneVel.Contracts")]
  public class DataIdentifier : IEquatable<DataIdentifier>
  {
    /// <summary>
    /// Both parts start empty.
    /// </summary>
    [UseAsMockUp]
    public DataIdentifier()
      : this(string.Empty, string.Empty)
    {
    }

    public DataIdentifier([NotNull] string name)
      : this(name, string.Empty)
    {
    }

    public DataIdentifier([NotNull] string name, [NotNull] string path)
    {
      if (name == null)
      {
        throw new ArgumentNullException(nameof(name));
      }
      else if (path == null)
      {
        throw new ArgumentNullException(nameof(path));
      }
      else
      {
        this.Name = name;
        this.Path = path;
      }
    }

    /// <summary>
    /// Gets the full name, which consists of Path and Name.
    /// </summary>
    public string FullName
    {
      // Example: Path "plant" and Name "speed" give "plant\speed" with the Windows separator, and
      // an empty Path yields just the Name.
      [return: CanBeEmpty]
      get { return System.IO.Path.Combine(Path, Name); }
    }

    /// <summary>
    /// Gets or sets the name part of the full name.
    /// </summary>
    [DataMember]
    public string Name { [ExcludeFromAutomaticTest] get; [ExcludeFromAutomaticTest] set; }

    /// <summary>
    /// Gets or sets the path part of the full name.
    /// </summary>
    [DataMember]
    public string Path { [ExcludeFromAutomaticTest] get; [ExcludeFromAutomaticTest] set; }

    public bool Equals(DataIdentifier other)
    {
      if (other == null)
      {
        return false;
      }
      else if (this == other)
      {
        return true;
      }
      else if (string.Equals(Name, other.Name, StringComparison.InvariantCultureIgnoreCase))
      {
        return string.Equals(Path, other.Path, StringComparison.InvariantCultureIgnoreCase);
      }
      else
      {
        return false;
      }
    }

    /// <inheritdoc />
    public override bool Equals(object obj)
    {
      if (ReferenceEquals(null, obj))
      {
        return false;
      }

      if (ReferenceEquals(this, obj))
      {
        return true;
      }

      // Requires the exact same type, so an instance of a derived class never equals a base
      // instance through this overload.
      if (obj.GetType() != GetType())
      {
        return false;
      }

      return Equals((DataIdentifier)obj);
    }

    /// <inheritdoc />
    public override int GetHashCode()
    {
      unchecked
      {
        // The case-insensitive hashers match the comparison in Equals, so "Speed" and "SPEED" hash
        // alike. unchecked lets the multiply by 397 wrap instead of throwing.
        return (StringComparer.InvariantCultureIgnoreCase.GetHashCode(Name) * 397)
               ^ StringComparer.InvariantCultureIgnoreCase.GetHashCode(Path);
      }
    }

    [return: CanBeEmpty]
    public override string ToString()
    {
      return FullName;
    }
  }
}

/*
 * One named value inside a ComplexType. The KnownType list lets the data contract serializer carry
 * the object-typed Element when it holds one of the listed arrays or a nested ComplexType.
 */
using System;
using System.Runtime.Serialization;
using System.Text;
using BelneVel.CoreUtil.Attributes;

namespace BelneVel.Contracts.DataAccess
{
  /// <summary>
  /// Element within a complex data type.
  /// </summary>
  [DataContract]
  [KnownType(typeof(int[]))]
  [KnownType(typeof(double[]))]
  [KnownType(typeof(string[]))]
  [KnownType(typeof(byte[]))]
  [KnownType(typeof(bool[]))]
  [KnownType(typeof(char[]))]
  [KnownType(typeof(ComplexType[]))]
  [KnownType(typeof(ComplexType))]
  public class ComplexTypeElement
  {
    /// <summary>
    /// Skips all checks, so Name and Element start as null.
    /// </summary>
    public ComplexTypeElement()
    {
    }

    public ComplexTypeElement(string name, object element)
    {
      if (name == null)
      {
        throw new ArgumentNullException(nameof(name));
      }

      // Only the exact empty string is rejected here, so a name of spaces passes.
      if (name == string.Empty)
      {
        throw new ArgumentException(nameof(name));
      }

      if (element == null)
      {
        throw new ArgumentNullException(nameof(element));
      }

      Name = name;
      Element = element;
    }

    [DataMember]
    public object Element { [ExcludeFromAutomaticTest] get; [ExcludeFromAutomaticTest] set; }

    [DataMember]
    public string Name { [ExcludeFromAutomaticTest] get; [ExcludeFromAutomaticTest] set; }

    /// <inheritdoc />
    public override string ToString()
    {
      // A null Name leaves the builder empty, so the result then starts with the space.
      var sb = new StringBuilder(Name);
      sb.Append(" ");
      if (Element != null)
      {
        sb.Append(Element);
      }

      return sb.ToString();
    }
  }
}

/*
 * A named tree of values for passing between services: a ComplexType holds a name and an array of
 * ComplexTypeElement, and an element's value may itself be a ComplexType.
 */
using System.Runtime.Serialization;
using System.Text;
using BelneVel.CoreUtil.Attributes;

namespace BelneVel.Contracts.DataAccess
{
  /// <summary>
  /// Complex data type that can be passed between services.
  /// </summary>
  [DataContract]
  public class ComplexType
  {
    [DataMember]
    public ComplexTypeElement[] Elements { [ExcludeFromAutomaticTest] get; [ExcludeFromAutomaticTest] set; }

    [DataMember(IsRequired = false)]
    public string Name { [ExcludeFromAutomaticTest] get; [ExcludeFromAutomaticTest] set; }

    /// <inheritdoc />
    public override string ToString()
    {
      // Example: Name "p" with elements ("a", 1) and ("b", 2) gives "{p: a 1, b 2}", and a null
      // Elements array gives "{p: }".
      var sb = new StringBuilder("{");
      sb.Append(Name);
      sb.Append(": ");
      if (Elements != null)
      {
        for (int i = 0; i < Elements.Length; i++)
        {
          if (i > 0)
          {
            sb.Append(", ");
          }

          sb.Append(Elements[i]);
        }
      }

      sb.Append("}");
      return sb.ToString();
    }
  }
}

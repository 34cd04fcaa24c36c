using System.Runtime.Serialization;
using BelneVel.CoreUtil.Attributes;
using BelneVel.CoreUtil.ExceptionHandling;

namespace BelneVel.Contracts.DataAccess
{
  [DataContract(Namespace = "BelneVel.Contracts")]
  [ExcludeFromAutomaticTest]
  public class DataValue
  {
    /// <summary>
    /// Last element of Values, or null when Values is null or empty. Values can be null after
    /// deserialization, because the constructor is skipped.
    /// </summary>
    public TimestampedValue CurrentValue
    {
      get
      {
        if (Values == null || Values.Length == 0)
        {
          return null;
        }

        return Values[Values.GetUpperBound(0)];
      }
    }

    [DataMember]
    public MessageInfo Error { get; set; }

    /// <summary>
    /// True if data exists on the server, false if not.
    /// </summary>
    public bool Exists
    {
      get
      {
        // If an error exists, that means there is something wrong reading the data from the server
        if (Error == null)
        {
          // Data exists on the server
          return true;
        }

        // Only error code 101 reports missing data. The boxed int must equal Code, so a Code held
        // as any other numeric type never matches.
        if (object.Equals(101, Error.Code))
        {
          // Data does not exist on the server
          return false;
        }

        // some other error occurred, but that doesn't mean the data requested is inaccessible
        return true;
      }
    }

    [DataMember]
    public DataIdentifier Identifier { get; set; }

    /// <summary>
    /// Stricter than Exists: any error makes this false.
    /// </summary>
    public bool IsAvailable
    {
      get { return Error == null; }
    }

    [DataMember]
    public TimestampedValue[] Values { get; set; }

    public DataValue()
    {
      Identifier = new DataIdentifier();
      Values = new TimestampedValue[0];
    }

    /// <inheritdoc />
    public override string ToString()
    {
      return string.Format("{{{0}, {1}}}", Identifier, CurrentValue);
    }
  }
}

/*
 * Pairs a value with the time it was taken. Equality and hashing cover both the timestamp and the
 * value. The KnownType list lets the object-typed Value carry the listed arrays or a ComplexType
 * through the serializer.
 */
using System;
using System.Globalization;
using System.Runtime.Serialization;
using BelneVel.CoreUtil.Attributes;

namespace BelneVel.Contracts.DataAccess
{
  [DataContract]
  [KnownType(typeof(int[]))]
  [KnownType(typeof(double[]))]
  [KnownType(typeof(string[]))]
  [KnownType(typeof(byte[]))]
  [KnownType(typeof(bool[]))]
  [KnownType(typeof(char[]))]
  [KnownType(typeof(ComplexType[]))]
  [KnownType(typeof(ComplexType))]
  public class TimestampedValue
  {
    public TimestampedValue()
    {
    }

    /// <summary>
    /// Stamps the value with the current UTC time.
    /// </summary>
    public TimestampedValue(object value)
      : this(DateTime.UtcNow, value)
    {
    }

    public TimestampedValue(DateTime timestamp, object value)
    {
      // Only the constructors reject null. The parameterless constructor and the Value setter
      // still allow it, and GetHashCode maps a null Value to 0.
      if (value == null)
      {
        throw new ArgumentNullException("value");
      }

      Value = value;
      Timestamp = timestamp;
    }

    [DataMember]
    public DateTime Timestamp { [ExcludeFromAutomaticTest] get; [ExcludeFromAutomaticTest] set; }

    [DataMember]
    public object Value { [ExcludeFromAutomaticTest] get; [ExcludeFromAutomaticTest] set; }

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

      if (obj.GetType() != GetType())
      {
        return false;
      }

      return Equals((TimestampedValue)obj);
    }

    /// <inheritdoc />
    public override int GetHashCode()
    {
      unchecked
      {
        // unchecked lets the multiply by 397 wrap instead of throwing on overflow.
        return (Timestamp.GetHashCode() * 397) ^ (Value != null ? Value.GetHashCode() : 0);
      }
    }

    public override string ToString()
    {
      return string.Format(CultureInfo.CurrentCulture, "{0} at {1}", Value, Timestamp);
    }

    protected bool Equals(TimestampedValue other)
    {
      // DateTime.Equals compares ticks only, so the Kind is ignored. object.Equals uses the
      // value's own Equals, so two boxed 5s match, while two arrays match only when they are the
      // same instance.
      return Timestamp.Equals(other.Timestamp) && object.Equals(Value, other.Value);
    }
  }
}

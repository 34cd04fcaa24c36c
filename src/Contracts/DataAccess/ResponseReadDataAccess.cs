using System.ServiceModel;

namespace BelneVel.Contracts.DataAccess
{
  /// <summary>
  /// DataValues travel as one body element of the read reply.
  /// </summary>
  [MessageContract]
  public class ResponseReadDataAccess
  {
    /// <summary>
    /// Gets or sets the value and the timestamp of the read data.
    /// </summary>
    [MessageBodyMember]
    public DataValue[] DataValues { get; set; }
  }
}

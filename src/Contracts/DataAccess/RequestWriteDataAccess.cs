using System.ServiceModel;

namespace BelneVel.Contracts.DataAccess
{
  /// <summary>
  /// DataValues travel as one body element of the write request.
  /// </summary>
  [MessageContract]
  public class RequestWriteDataAccess
  {
    /// <summary>
    /// Gets or sets the data values to be written.
    /// </summary>
    [MessageBodyMember]
    public DataValue[] DataValues { get; set; }
  }
}

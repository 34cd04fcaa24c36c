using System.ServiceModel;

namespace BelneVel.Contracts.DataAccess
{
  /// <summary>
  /// Identifiers travel as one body element of the read request.
  /// </summary>
  [MessageContract]
  public class RequestReadDataAccess
  {
    /// <summary>
    /// Gets or sets the identifiers that uniquely identifies the data to read.
    /// </summary>
    [MessageBodyMember]
    public DataIdentifier[] Identifiers { get; set; }
  }
}

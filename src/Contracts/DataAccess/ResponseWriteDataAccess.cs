using System.ServiceModel;
using BelneVel.CoreUtil.ExceptionHandling;

namespace BelneVel.Contracts.DataAccess
{
  /// <summary>
  /// Errors travel as one body element of the write reply.
  /// </summary>
  [MessageContract]
  public class ResponseWriteDataAccess
  {
    /// <summary>
    /// Gets or sets the error the write operations might produce.
    /// </summary>
    [MessageBodyMember]
    public MessageInfo[] Errors { get; set; }
  }
}

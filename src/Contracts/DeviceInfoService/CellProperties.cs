/*
 * Serializable description of a cell: its id, name, description and the string identifiers of its
 * members.
 */
using System.Runtime.Serialization;

namespace BelneVel.Contracts.DeviceInfoService
{
  [DataContract(Namespace = "BelneVel.Contracts")]
  public class CellProperties
  {
    [DataMember]
    public string[] CellMembers { get; set; }
    [DataMember]
    public string Description { get; set; }

    [DataMember]
    public string Id { get; set; }

    [DataMember]
    public string Name { get; set; }
  }
}

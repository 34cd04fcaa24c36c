/*
 * Serializable record that carries only a controller's name.
 */
using System.Runtime.Serialization;

namespace BelneVel.Contracts.DeviceInfoService
{
  [DataContract(Namespace = "BelneVel.Contracts")]
  public class ControllerProperties
  {
    [DataMember]
    public string Name { get; set; }
  }
}

/*
 * Message contract bundling cell, controller and kinematic property objects into one request, with
 * kinematics as an array; members not set go out as null.
 */
using System.ServiceModel;

namespace BelneVel.Contracts.DeviceInfoService
{
    [MessageContract]
    public class RequestSetDeviceProperties
    {
        [MessageBodyMember]
        public CellProperties Cell { get; set; }

        [MessageBodyMember]
        public ControllerProperties Controller { get; set; }

        [MessageBodyMember]
        public KinematicProperties[] Kinematics { get; set; }
    }
}

/*
 * Message contract returning PackageStateInfo entries, each pairing one project with its package
 * state, as a single list body member. The list is held in a private field that is hidden from the
 * debugger.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.ServiceModel;
using BelneVel.CoreUtil.Attributes;

namespace BelneVel.Contracts.DeviceInfoService
{
    [MessageContract]
    public class ResponseGetPackageStates
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private IList<PackageStateInfo> packageStates;

        [MessageBodyMember]
        public IList<PackageStateInfo> PackageStates
        {
            [ExcludeFromAutomaticTest]
            get
            {
                return packageStates;
            }

            [ExcludeFromAutomaticTest]
            set
            {
                packageStates = value;
            }
        }
    }
}

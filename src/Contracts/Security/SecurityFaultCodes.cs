namespace BelneVel.Contracts.Security
{
    using System.ServiceModel;

    /// <summary>
    /// Defines the security fault codes.
    /// </summary>
    public static class SecurityFaultCodes
    {
        /// <summary>
        /// Specifies the namespace for the fault codes.
        /// </summary>
        public static readonly string Namespace = "BelneVel.Contracts.Security";

        /// <summary>
        /// Specifies that user is not authorized to do something.
        /// </summary>
        public static readonly string InvalidCredentials = "InvalidCredentials";

        /// <summary>
        /// Specifies that security algorithm is not accepted by server.
        /// </summary>
        public static readonly string InvalidSecurity = "InvalidSecurity";

        /// <summary>
        /// Determines whether the specified fault code is equal to the security namespace fault code.
        /// </summary>
        /// <param name="faultCode">The fault code.</param>
        /// <param name="securityNamespaceFaultCode">The security namespace fault code.</param>
        /// <returns>
        ///   <c>true</c> if equal; otherwise, <c>false</c>.
        /// </returns>
        public static bool AreEqual(FaultCode faultCode, string securityNamespaceFaultCode)
        {
            // A null code never matches. The namespace must equal Namespace, so a code with the
            // same name from another namespace is not treated as a security fault. Names are
            // compared ordinally and case-sensitively, so "invalidcredentials" does not match
            // InvalidCredentials.
            if (faultCode == null)
            {
                return false;
            }

            if (faultCode.Namespace != Namespace)
            {
                return false;
            }

            return faultCode.Name == securityNamespaceFaultCode;
        }
    }
}

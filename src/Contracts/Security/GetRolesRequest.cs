namespace BelneVel.Contracts.Security
{
    using System.ServiceModel;

    /// <summary>
    /// Contains the request for the <see cref="IRolesService.GetRoles">GetRoles</see> method.
    /// </summary>
    [MessageContract]
    public class GetRolesRequest
    {
        /// <summary>
        /// Gets or sets the name of the operation.
        /// </summary>
        /// <value>The name of the operation.</value>
        [MessageHeader(MustUnderstand = true)]
        public string OperationName { get; set; }

        /// <summary>
        /// Gets or sets the name of the service implementing the operation.
        /// </summary>
        /// <value>The name of the service.</value>
        [MessageHeader(MustUnderstand = true)]
        public string ServiceName { get; set; }
    }
}

namespace BelneVel.Contracts.Security
{
    using System.ServiceModel;

    /// <summary>
    /// Contains the result of a <see cref="GetRolesRequest" /> call.
    /// </summary>
    [MessageContract]
    public class GetRolesResult
    {
        /// <summary>
        /// Gets or sets the roles.
        /// </summary>
        /// <value>The roles.</value>
        [MessageHeader]
        public string[] Roles { get; set; }

        /// <summary>
        /// Gets or sets the default role.
        /// </summary>
        /// <value>The default role.</value>
        [MessageHeader]
        public string DefaultRole { get; set; }
    }
}

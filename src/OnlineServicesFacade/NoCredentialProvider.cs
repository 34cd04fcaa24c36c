#pragma warning disable 649

namespace BelneVel.OnlineServicesFacade
{
    using System.ServiceModel;

    using BelneVel.Contracts.DeviceInfoService;

    /// <summary>
    /// Use this implementation when no credentials are required: The returned credential type is None
    /// For all other methods we do nothing silently.
    /// </summary>
    internal class NoCredentialProvider : ICredentialProvider
    {
        /// <summary>
        /// The private constructor keeps Instance as the only object; ProxyCache compares nothing
        /// by identity here but uses this instance for all anonymous proxies.
        /// </summary>
        private NoCredentialProvider()
        {
        }

        /// <summary>
        /// Gets the credential type required for this implementation.
        /// </summary>
        public MessageCredentialType CredentialType => MessageCredentialType.None;

        /// <summary>
        /// Gets the the instance of this <see cref="NoCredentialProvider"/>.
        /// </summary>
        public static ICredentialProvider Instance { get; }

        static NoCredentialProvider()
        {
            Instance = new NoCredentialProvider();
        }

        /// <inheritdoc />
        public void ConfirmCredentials(DeviceInfo target)
        {
            // nothing to do here
        }

        /// <inheritdoc />
        public object GetCredentials(DeviceInfo target)
        {
            // Returning null is fine here because ProxyFactory asks for credentials only when the
            // type is UserName, and this provider reports None.
            return null;
        }

        /// <inheritdoc />
        public void SetCredentials(DeviceInfo target, object credentials)
        {
            // nothing to do here
        }

        /// <inheritdoc />
        public void RejectCredentials(DeviceInfo target)
        {
            // nothing to do here
        }

        /// <inheritdoc />
        public bool TryGetCredentials(DeviceInfo target, out object credentials)
        {
            // Returning false together with a null value tells callers that no credentials exist,
            // so they never read the out value.
            credentials = null;
            return false;
        }
    }
}

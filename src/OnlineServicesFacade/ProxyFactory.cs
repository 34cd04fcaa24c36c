namespace BelneVel.OnlineServicesFacade
{
    using System;
    using System.Net;
    using System.ServiceModel;
    using System.ServiceModel.Channels;
    using System.ServiceModel.Description;
    using System.ServiceModel.Security;

    using JetBrains.Annotations;
    using BelneVel.Contracts.Behaviors;
    using BelneVel.Contracts.DeviceInfoService;
    using BelneVel.OnlineServicesFacade.Implementation;
    using BelneVel.OnlineServicesFacade.Security;
    using BelneVel.Services;

    /// <summary>
    /// Provides methods to create proxy instances for the online services APIs.
    /// </summary>
    /// <typeparam name="T">The type of service the proxies are generated for.</typeparam>
    public class ProxyFactory<T> : IProxyFactory<T> where T : class
    {
        /// <summary>
        /// Appended to the endpoint name to select the configured basic-auth service, e.g. "Foo"
        /// becomes "FooBasicAuthentication".
        /// </summary>
        internal const string BasicAuthenticationEndPointSuffix = "BasicAuthentication";

        private readonly string endpointName;

        /// <summary>
        /// Gets the proxy settings.
        /// </summary>
        public ProxySettings ProxySettings { get; }

        /// <inheritdoc />
        public DeviceInfo Target { get; }

        /// <summary>
        /// Occurs when a new proxy is created.
        /// </summary>
        public event EventHandler<ProxyEventArgs<T>> ProxyCreated;

        /// <summary>
        /// Initializes a new instance of the <see cref="ProxyFactory{T}"/> class.
        /// </summary>
        /// <param name="target">The target to create a proxy factory for.</param>
        /// <param name="endpointName">The service to create a proxy for.</param>
        /// <param name="settings">The proxy settings to use.</param>
        public ProxyFactory([NotNull] DeviceInfo target, [NotNull] string endpointName, ProxySettings settings)
        {
            this.Target = target ?? throw new ArgumentNullException(nameof(target));
            this.endpointName = endpointName ?? throw new ArgumentNullException(nameof(endpointName));
            // With no settings passed, streamed transfer without a reliable session is used, not
            // Default().
            this.ProxySettings = settings ?? ProxySettings.ForStreaming();
        }

        /// <inheritdoc />
        public T CreateProxy(ICredentialProvider credentialProvider)
        {
            if (this.endpointName == null)
            {
                throw new InvalidOperationException("Supply a valid endPoint to create a proxy.");
            }

            if (credentialProvider == null)
            {
                throw new ArgumentNullException(nameof(credentialProvider));
            }

            var credentialType = credentialProvider.CredentialType;
            switch (credentialType)
            {
                case MessageCredentialType.None:
                    return this.CreateProxyWithoutAuthentication(this.endpointName);
                case MessageCredentialType.UserName:
                    // A UserName provider must hand out a NetworkCredential; anything else, null
                    // included, is rejected.
                    if (!(credentialProvider.GetCredentials(this.Target) is NetworkCredential credentials))
                    {
                        throw new NotSupportedException($"A CredentialProvider with type {credentialType} must return credentials of type {nameof(NetworkCredential)}.");
                    }

                    return this.CreateProxyWithBasicAuthentication(this.endpointName + BasicAuthenticationEndPointSuffix, credentials);
                case MessageCredentialType.Windows:
                case MessageCredentialType.Certificate:
                case MessageCredentialType.IssuedToken:
                    // Not supported
                    throw new NotSupportedException($"The authentication with credential type {credentialType} is not supported.");
                default:
                    // Reached only for values outside the enum.
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Creates a channel factory - allows us to return dummies for unit testing.
        /// </summary>
        /// <param name="binding">The channel factory binding.</param>
        /// <param name="endpointAddress">The endpoint address to use.</param>
        /// <returns>Returns a ChannelFactory.</returns>
        protected virtual ChannelFactory<T> CreateChannelFactory(Binding binding, EndpointAddress endpointAddress)
        {
            return new ChannelFactory<T>(binding, endpointAddress);
        }

        /// <summary>
        /// Creates a new endpoint address for a given service.
        /// </summary>
        /// <param name="serviceName">The name of the service to connect to.</param>
        /// <returns>Returns an EndpointAddress for the service.</returns>
        protected EndpointAddress CreateNetTcpEndpointAddress(string serviceName)
        {
            // Port and endpoint name come from configuration by service name; the host comes from
            // the target.
            var clientService = ProxyFactoryHelper.GetClientConfiguration(serviceName);

            if (clientService == null)
            {
                throw new ArgumentOutOfRangeException(nameof(serviceName), "The service with name " + serviceName + " could not be found in configuration.");
            }

            // create anonymous service point to work in WCF context
            return new EndpointAddress(ProxyFactoryHelper.CreateUrl("net.tcp", this.Target.BaseAddress, clientService.Port, clientService.EndpointName), EndpointIdentity.CreateDnsIdentity("Example Automation GmbH"));
        }

        /// <summary>
        /// Creates the proxy.
        /// </summary>
        /// <param name="serviceName">The service name.</param>
        /// <returns>Returns a T (interface) with the specified credentials.</returns>
        protected virtual T CreateProxyWithoutAuthentication(string serviceName)
        {
            var binding = this.CreateTcpBinding(MessageCredentialType.None, SecurityMode.None);
            var endPointAddress = this.CreateNetTcpEndpointAddress(serviceName);

            var channelFactory = this.CreateChannelFactory(binding, endPointAddress);

            // add culture behavior for translatable messages
            channelFactory.Endpoint.Behaviors.Add(new CultureBehavior());

            // CreateChannel does not connect; connection failures surface on the first call.
            var proxy = channelFactory.CreateChannel();

            // Each proxy has a factory of its own, which is released together with the proxy.
            ((ICommunicationObject)proxy).Closed += (sender, args) => channelFactory.Abort();

            // Notify listeners that we have created a proxy
            this.ProxyCreated?.Invoke(this, new ProxyEventArgs<T>(proxy));

            // We do not know whether the connection was valid and we successfully opened the connection
            return proxy;
        }

        private T CreateProxyWithBasicAuthentication([NotNull] string serviceName, [NotNull] NetworkCredential credentials)
        {
            if (serviceName == null)
            {
                throw new ArgumentNullException(nameof(serviceName));
            }

            if (credentials == null)
            {
                throw new ArgumentNullException(nameof(credentials));
            }

            // Basic user name and password authentication using a custom certificate issuer validation.
            var binding = this.CreateTcpBinding(MessageCredentialType.UserName, SecurityMode.TransportWithMessageCredential);
            var endPointAddress = this.CreateNetTcpEndpointAddress(serviceName);

            var channelFactory = this.CreateChannelFactory(binding, endPointAddress);

            channelFactory.Credentials.UserName.UserName = credentials.UserName;
            channelFactory.Credentials.UserName.Password = credentials.Password;

            channelFactory.Credentials.ServiceCertificate.Authentication.CertificateValidationMode = X509CertificateValidationMode.Custom;
            channelFactory.Credentials.ServiceCertificate.Authentication.CustomCertificateValidator = new CertificateValidationByIssuer(@"CN=Example Automation GmbH, O=Example Automation GmbH, S=Deutschland, C=DE");

            // add culture behavior for translatable messages
            channelFactory.Endpoint.Behaviors.Add(new CultureBehavior());

            var proxy = channelFactory.CreateChannel();

            // Each proxy has a factory of its own, which is released together with the proxy.
            ((ICommunicationObject)proxy).Closed += (sender, args) => channelFactory.Abort();

            // Notify listeners that we have created a proxy
            this.ProxyCreated?.Invoke(this, new ProxyEventArgs<T>(proxy));

            // We do not know whether the connection was valid and we successfully opened the connection
            return proxy;
        }

        private Binding CreateTcpBinding(MessageCredentialType credentialType, SecurityMode securityMode)
        {
            // create a net.tcp binding configured by the proxy settings
            var binding = new NetTcpBinding(securityMode, this.ProxySettings.ReliableSessionEnabled)
            {
                OpenTimeout = this.ProxySettings.OpenTimeout,
                SendTimeout = this.ProxySettings.SendTimeout,
                ReceiveTimeout = this.ProxySettings.ReceiveTimeout,
                CloseTimeout = this.ProxySettings.CloseTimeout,
                TransferMode = this.ProxySettings.TransferMode,
                MaxReceivedMessageSize = int.MaxValue,
                MaxBufferSize = int.MaxValue,
                Security = { Message = { ClientCredentialType = credentialType } }
            };

            // Mono's NetTcpBinding has no reliable session object.
            if (binding.ReliableSession != null)
            {
                binding.ReliableSession.InactivityTimeout = this.ProxySettings.InactivityTimeout;
            }

            return binding;
        }
    }
}

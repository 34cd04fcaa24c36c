#pragma warning disable 649
namespace BelneVel.OnlineServicesFacade
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Globalization;
    using System.ServiceModel;

    using JetBrains.Annotations;

    using BelneVel.Contracts.DeviceInfoService;

    /// <summary>
    /// A proxy manager which creates proxies, caches them and disposes them if necessary.
    /// </summary>
    /// <typeparam name="T">The service type of the proxy.</typeparam>
    public class ProxyCache<T> : IDisposable where T : class
    {
        /// <summary>
        /// When null, only anonymous proxies can be made, and GetSecureProxy throws.
        /// </summary>
        [CanBeNull]
        private readonly ICredentialProvider credentialProvider;

        [NotNull]
        private readonly IProxyFactory<T> factory;

        /// <summary>
        /// There is at most one anonymous proxy and one secure proxy; the per-request maps below
        /// only point at these two.
        /// </summary>
        private T defaultProxy;

        private bool disposed;

        private T secureProxy;

        /// <summary>
        /// Reverse index of requestToProxy, so that removing a proxy also drops every request name
        /// mapped to it.
        /// </summary>
        private readonly Dictionary<T, List<string>> proxyToRequests = new Dictionary<T, List<string>>();

        private readonly Dictionary<string, T> requestToProxy = new Dictionary<string, T>();

        /// <summary>
        /// Initializes a new instance of the <see cref="ProxyCache{T}"/> class.
        /// </summary>
        /// <param name="factory">The proxy factory to create new proxies.</param>
        /// <param name="credentialProvider">The credential provider or null if no user name and password shall be used.</param>
        public ProxyCache([NotNull] IProxyFactory<T> factory, [CanBeNull] ICredentialProvider credentialProvider)
        {
            this.factory = factory ?? throw new ArgumentNullException(nameof(factory));
            this.credentialProvider = credentialProvider;
        }

        /// <summary>
        /// Confirms the proxy after the request was invoked.
        /// When using automatic password propagation we should confirm the credentials to always use the right ones.
        /// </summary>
        /// <param name="requestName">The name of the operation the request is invoked for.</param>
        /// <param name="proxy">The proxy to confirm.</param>
        public void ConfirmProxy([NotNull] string requestName, [NotNull] T proxy)
        {
            if (requestName == null)
            {
                throw new ArgumentNullException(nameof(requestName));
            }

            if (proxy == null)
            {
                throw new ArgumentNullException(nameof(proxy));
            }

            // The mapping is recorded before credentials are confirmed, so a later request with
            // the same name reuses this proxy.
            this.AddProxyForRequest(requestName, proxy);

            this.ConfirmCredentials(proxy);
        }

        /// <summary>
        /// Ask the credential provider to confirm the entered credentials when the secure proxy is used.
        /// </summary>
        /// <param name="proxy">The proxy to check against the secure proxy.</param>
        private void ConfirmCredentials(T proxy)
        {
            // We must not change the credentials here when an anonymous proxy was used
            // we use the anonymous proxy only for the GetRoles requests were roles are not used for authentication
            // we must not ask to store the credentials, when it turns out that the authenticated proxy is faulted
            if (Equals(proxy, this.secureProxy) && !this.IsFaulted(proxy))
            {
                // Target is the device the factory builds proxies for, so credentials are
                // confirmed for that device.
                this.credentialProvider?.ConfirmCredentials(this.factory.Target);
            }
        }

        private void AddProxyForRequest(string requestName, T proxy)
        {
            // Any earlier mapping of this name is overwritten; the old proxy keeps the stale name
            // in its own list until that proxy is removed.
            this.requestToProxy[requestName] = proxy;
            if (!this.proxyToRequests.TryGetValue(proxy, out var requests))
            {
                requests = new List<string>();
                this.proxyToRequests[proxy] = requests;
            }

            // The check keeps a proxy's list free of duplicates when the same request succeeds
            // many times.
            if (!requests.Contains(requestName))
            {
                requests.Add(requestName);
            }
        }

        /// <summary>
        /// Rejects the proxy after an invocation has been thrown.
        /// When using user name and password we should always reject the credentials when the proxy request threw an exception in order to ask the user for credentials again if there was no valid credential set.
        /// </summary>
        /// <param name="proxy">The proxy which has been rejected.</param>
        /// <param name="resetCredentials">True if the credentials are incorrect and false if the proxy was rejected and credentials may have been stored already.</param>
        public void RejectProxy(T proxy, bool resetCredentials)
        {
            // The anonymous proxy never resets credentials, because it does not use any.
            if (resetCredentials && Equals(proxy, this.secureProxy))
            {
                // Ignore exceptions when not using credential provider to reset the credentials as this can only happen, when we are disposing unconfirmed secure proxies
                this.credentialProvider?.RejectCredentials(this.factory.Target);
            }
        }

        /// <summary>
        /// Removes a proxy for a specific request, e.g. when a faulted proxy was detected.
        /// </summary>
        /// <param name="requestName">The name of the request to get the proxy for which is to be removed.</param>
        public void RemoveProxyForRequest(string requestName)
        {
            // A name with no mapping is ignored silently.
            if (this.requestToProxy.TryGetValue(requestName, out var proxy))
            {
                this.DisposeProxy(proxy);
                this.requestToProxy.Remove(requestName);
            }
        }

        /// <summary>
        /// Allows to query the proxy manager for the given proxy.
        /// </summary>
        /// <param name="requestName">The name of the request the proxy shall be found for.</param>
        /// <param name="proxy">The proxy in case we have one in cache, or null.</param>
        /// <returns>True, if the proxy was found, otherwise false.</returns>
        public bool TryGetProxy(string requestName, out T proxy)
        {
            // The proxy may be faulted; callers decide whether to reuse it.
            return this.requestToProxy.TryGetValue(requestName, out proxy);
        }

        internal T GetDefaultProxy(bool forceUseExisting)
        {
            // The proxy is created lazily on first use, and the connection is not opened until the
            // first call.
            if (this.defaultProxy == null)
            {
                // no authentication at all
                return this.defaultProxy = this.factory.CreateProxy(NoCredentialProvider.Instance);
            }

            // A faulted proxy is replaced, unless forced, by a new channel; its request mappings
            // are dropped while it is disposed.
            if (!forceUseExisting && this.IsFaulted(this.defaultProxy))
            {
                this.DisposeProxy(this.defaultProxy);

                // recreate the proxy to have a valid object
                return this.defaultProxy = this.factory.CreateProxy(NoCredentialProvider.Instance);
            }

            return this.defaultProxy;
        }

        internal T GetSecureProxy(bool forceUseExisting)
        {
            // Without a provider there is nothing to authenticate with, so the secure path fails
            // fast.
            if (this.credentialProvider == null)
            {
                throw new InvalidOperationException("Could not create a secure proxy because no credential provider is available.");
            }

            // The factory reads the credentials from the provider when the proxy is created, so
            // changes made later take effect only on the next recreation.
            if (this.secureProxy == null)
            {
                // no proxy - create one with the appropriate user name and password
                return this.secureProxy = this.factory.CreateProxy(this.credentialProvider);
            }

            // Recreating the proxy asks the provider for credentials again, which may pick up
            // newly entered ones.
            if (!forceUseExisting && this.IsFaulted(this.secureProxy))
            {
                this.DisposeProxy(this.secureProxy);

                // renew the proxy if we detect that the proxy is faulted
                this.RenewProxy(this.secureProxy);

                // recreate the proxy to have a valid object
                return this.secureProxy = this.factory.CreateProxy(this.credentialProvider);
            }

            return this.secureProxy;
        }

        /// <summary>
        /// Renews a proxy if it was faulted.
        /// </summary>
        /// <param name="proxy">The to renew.</param>
        private T RenewProxy(T proxy)
        {
            // Until now no faulted proxy needs a renewal - so this method is currently a nop
            return proxy;
        }

        /// <summary>
        /// The dispose pattern.
        /// </summary>
        /// <param name="disposing">True if we are not called from a finalizer.</param>
        protected virtual void Dispose(bool disposing)
        {
            // Only the two managed proxies are closed, and the maps are cleared afterwards.
            if (!this.disposed && disposing)
            {
                // dispose all proxies
                this.DisposeProxy(this.defaultProxy);
                // DisposeProxy also takes the proxy's entries out of both maps before the full
                // clear.
                this.DisposeProxy(this.secureProxy);

                // remove all proxies for request
                this.requestToProxy.Clear();
                this.proxyToRequests.Clear();
            }

            this.disposed = true;
        }

        private void DisposeProxy(T proxy)
        {
            // Proxies that are not client channels skip close and abort but are still dropped from
            // the cache.
            if (proxy is IClientChannel channelProxy)
            {
                try
                {
                    switch (channelProxy.State)
                    {
                        // A graceful close is used for channels that have not faulted; closing a
                        // faulted channel would throw, so it is aborted instead.
                        case CommunicationState.Created:
                        case CommunicationState.Opening:
                        case CommunicationState.Opened:
                            channelProxy.Close();
                                // Closing and Closed states fall through with no action.
                                break;

                        case CommunicationState.Faulted:
                            channelProxy.Abort();
                                break;
                    }
                }
                catch (Exception closeProxyException)
                {
                    // Exceptions must not be let out of finalizers
                    Trace.WriteLine(string.Format(
                        CultureInfo.InvariantCulture,
                        "*** Error in DeploymentFacade.Dispose! {0}",
                        closeProxyException));
                }
            }

            // Cache entries are removed even when closing failed, so a broken proxy is never
            // handed out again.
            this.RemoveProxy(proxy);

            // Nor through the default or secure field; the next request creates a new proxy.
            if (Equals(proxy, this.defaultProxy))
            {
                this.defaultProxy = null;
            }

            if (Equals(proxy, this.secureProxy))
            {
                this.secureProxy = null;
            }

            if (proxy is IDisposable disposableProxy)
            {
                disposableProxy.Dispose();
            }
        }

        /// <summary>
        /// Removes a proxy from the internally managed cache.
        /// </summary>
        /// <param name="proxy">The proxy to remove.</param>
        internal void RemoveProxy(T proxy)
        {
            // Null is allowed because Dispose passes proxies that may never have been created.
            if (proxy == null)
            {
                return;
            }

            // A proxy that never succeeded on any request has no mappings.
            if (!this.proxyToRequests.TryGetValue(proxy, out var requests))
            {
                return;
            }

            this.proxyToRequests.Remove(proxy);
            foreach (var request in requests)
            {
                // A stale name that now maps to the other proxy keeps that mapping.
                if (this.requestToProxy.TryGetValue(request, out var current) && Equals(current, proxy))
                {
                    this.requestToProxy.Remove(request);
                }
            }
        }

        /// <summary>
        /// Checks whether the proxy is faulted or not.
        /// </summary>
        /// <param name="proxy">The proxy to validate.</param>
        private bool IsFaulted(T proxy)
        {
            return ((ICommunicationObject)proxy).State == CommunicationState.Faulted;
        }

        /// <inheritdoc />
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}

#pragma warning disable 649

namespace BelneVel.OnlineServicesFacade
{
    using System;
    using System.Linq;
    using System.ServiceModel;
    using System.ServiceModel.Security;

    using JetBrains.Annotations;
    using BelneVel.Contracts.Security;
    using BelneVel.OnlineServicesFacade.Implementation;

    /// <summary>
    /// The InvocationHandler takes a proxy factory, so that it is possible to create new proxies for new requests and dispose them afterwards.
    /// </summary>
    /// <typeparam name="T">The type of service the proxies are generated for.</typeparam>
    public class InvocationHandler<T> : IInvocationHandler<T>
        where T : class
    {
        /// <summary>
        /// Fixed at construction; when set, every request goes through the anonymous default proxy
        /// and the roles lookup is skipped.
        /// </summary>
        private readonly bool isLocalHost;
        private bool disposed;

        /// <summary>
        /// Gets the proxy cache which shall be used by the invocation handler.
        /// </summary>
        private ProxyCache<T> ProxyCache { get; }

        /// <summary>
        /// Initializes a new instance of the <see cref="InvocationHandler{T}" /> class.
        /// </summary>
        /// <param name="proxyCache">The proxy manager to use to create and dispose the proxies.</param>
        /// <param name="isLocalHost">Indicates if the it is a local connection.</param>
        public InvocationHandler([NotNull] ProxyCache<T> proxyCache, bool isLocalHost)
        {
            // The cache is owned by this handler from here on and is disposed together with it.
            this.ProxyCache = proxyCache ?? throw new ArgumentNullException(nameof(proxyCache));

            this.isLocalHost = isLocalHost;
        }

        /// <summary>
        /// Releases all resources used by this instance.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Clean up function. Dispose all managed resources and set a flag indicating that an instance was disposed already.
        /// </summary>
        /// <param name="disposing">Indicates that we are not running in a finalizer.</param>
        protected virtual void Dispose(bool disposing)
        {
            // The cache is released only on an explicit Dispose; a second call does nothing
            // because the flag is already set.
            if (!this.disposed && disposing)
            {
                this.ProxyCache?.Dispose();
            }

            this.disposed = true;
        }

        /// <summary>
        /// Invokes a request which has no result.
        /// </summary>
        /// <param name="request">The proxy request which shall be invoked after the proxy was created.</param>
        /// <param name="requestName">Name of the request which should be used for proxy reuse.</param>
        /// <param name="forceUseExistingProxy">A bool that ensures that the existing proxy will be used, even when the proxy is faulted.</param>
        /// <exception cref="ArgumentNullException">If request or requestName is null.</exception>
        public void ExecuteRequest(Action<T> request, string requestName, bool forceUseExistingProxy)
        {
            if (request == null)
            {
                throw new ArgumentNullException(nameof(request));
            }

            if (requestName == null)
            {
                throw new ArgumentNullException(nameof(requestName));
            }

            // This is checked after the argument checks, so a null argument reports
            // ArgumentNullException even on a disposed handler.
            this.EnsureNotDisposed();

            var proxy = this.GetProxy(requestName, forceUseExistingProxy);
            try
            {
                request(proxy);
                // The proxy is mapped to requestName only after a successful call, so a failing
                // request never leaves a cached mapping behind.
                this.ProxyCache.ConfirmProxy(requestName, proxy);
            }
            catch (Exception ex)
            {
                // Only a MessageSecurityException asks the cache to reset credentials; other
                // failures keep the stored credentials and rethrow the original exception
                // unchanged.
                this.ProxyCache.RejectProxy(proxy, ex is MessageSecurityException);

                throw;
            }
        }

        /// <summary>
        /// Invokes a request which has a result.
        /// </summary>
        /// <typeparam name="TResponse">The type of the expected result of the proxy request.</typeparam>
        /// <param name="request">The proxy request which shall be invoked after the proxy was created.</param>
        /// <param name="requestName">Name of the request which should be used for proxy reuse.</param>
        /// <param name="forceUseExistingProxy">A bool that ensures that the existing proxy will be used, even when the proxy is faulted.</param>
        /// <returns>Returns the proxy result.</returns>
        /// <exception cref="ArgumentNullException">If request or requestName is null.</exception>
        public TResponse ExecuteRequest<TResponse>(Func<T, TResponse> request, string requestName, bool forceUseExistingProxy)
        {
            if (request == null)
            {
                throw new ArgumentNullException(nameof(request));
            }

            if (requestName == null)
            {
                throw new ArgumentNullException(nameof(requestName));
            }

            this.EnsureNotDisposed();

            var proxy = this.GetProxy(requestName, forceUseExistingProxy);
            try
            {
                var result = request(proxy);
                // Confirming happens before returning, so credentials are stored only after the
                // secure proxy has answered without an exception.
                this.ProxyCache.ConfirmProxy(requestName, proxy);
                return result;
            }
            catch (Exception ex)
            {
                this.ProxyCache.RejectProxy(proxy, ex is MessageSecurityException);

                throw;
            }
        }

        /// <summary>
        /// Any failure of the roles query yields null, which the caller reads as "anonymous
        /// allowed", so a roles service that is unreachable never blocks a request.
        /// </summary>
        private static GetRolesResult GetRequiredRoles(string requestName, IRolesService rolesService)
        {
            try
            {
                // Mapping an async contract to its sync name, e.g. "Ns.IAsyncFoo" becomes
                // "Ns.IFoo", lets the controller look up roles under the name it publishes.
                var roleRequest = new GetRolesRequest
                {
                    ServiceName = typeof(T).FullName?.Replace(".IAsync", ".I"),
                    OperationName = requestName
                };

                return rolesService.GetRoles(roleRequest);
            }
            catch (ActionNotSupportedException)
            {
                // Operation is not defined in service contract’s WSDL
                return null;
            }
            catch (Exception)
            {
                return null;
            }
        }

        private void EnsureNotDisposed()
        {
            if (this.disposed)
            {
                throw new ObjectDisposedException(nameof(InvocationHandler<T>));
            }
        }

        private T GetProxy(string requestName, bool forceUseExisting = false)
        {
            // Local connections never go through the roles check and never use credentials.
            if (this.isLocalHost)
            {
                // it is a local connection - prevent credentials
                return this.ProxyCache.GetDefaultProxy(forceUseExisting);
            }
            else
            {
                // A proxy cached for this request name was confirmed by an earlier successful
                // call, so it is reused without asking for roles again.
                if (this.ProxyCache.TryGetProxy(requestName, out var proxy))
                {
                    // we have a proxy which we can reuse
                    if (forceUseExisting)
                    {
                        // When forced, even a faulted proxy is returned, so the caller sees its
                        // failure instead of getting a fresh connection.
                        return proxy;
                    }

                    if (!this.IsFaulted(proxy))
                    {
                        return proxy;
                    }

                    // broken proxy - remove from the manager
                    this.ProxyCache.RemoveProxy(proxy);
                }

                // The roles lookup itself goes over the default proxy, which keeps the query
                // anonymous even when the request then needs the secure proxy.
                if (this.IsAnonymousAccessAllowed(requestName))
                {
                    // request is anonymous - ensure IRolesService.GetRoles, ... are always anonymously accessible
                    return this.ProxyCache.GetDefaultProxy(forceUseExisting);
                }

                // No upfront established proxy exists - create a secure (password validation needed) one for it
                return this.ProxyCache.GetSecureProxy(forceUseExisting);
            }
        }

        /// <summary>
        /// Checks whether we can send the request using an anonymous proxy.
        /// We use this strategy to always send GetRoles requests anonymously and without password validation.
        /// </summary>
        /// <param name="requestName">The name of the operation the request is sent for.</param>
        /// <returns>Returns true, if we can send the request anonymously, otherwise false.</returns>
        protected bool IsAnonymousAccessAllowed(string requestName)
        {
            // check whether the device supports device roles - if maybe ask whether we are allowed to send commands with minimal roles
            if (this.ProxyCache.GetDefaultProxy(false) is IRolesService rolesService)
            {
                // Null here means the lookup failed, and the request is then treated as anonymous.
                var requiredRoles = GetRequiredRoles(requestName, rolesService);
                // The null-conditional comparison is false for a null result, so both a failed
                // lookup and an empty role list fall through to true.
                if (requiredRoles?.Roles.Length > 0)
                {
                    // the array can never be null but it can be empty
                    // if roles are present check if Anonymous is the required role -> then we can send it anonymously
                    return requiredRoles.Roles.Contains(requiredRoles.DefaultRole);
                }

                // An empty role list means the operation has no role requirement.
                return true; // we have no roles at all or the ones we do have are requestable anonymously
            }

            // If the default proxy does not implement IRolesService, nothing is known about roles
            // and anonymous access is assumed.
            return true; // we know nothing about roles so hope things won't break if we don't send something
        }

        /// <summary>
        /// Checks whether the proxy is faulted or not.
        /// </summary>
        /// <param name="proxy">The proxy to validate.</param>
        protected bool IsFaulted(T proxy)
        {
            // This cast throws if T proxies do not implement ICommunicationObject; proxies from
            // ChannelFactory do.
            return ((ICommunicationObject)proxy).State == CommunicationState.Faulted;
        }
    }
}

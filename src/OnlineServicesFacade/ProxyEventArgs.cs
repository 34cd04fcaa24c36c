#pragma warning disable 649

namespace BelneVel.OnlineServicesFacade
{
    using System;

    using JetBrains.Annotations;

    /// <summary>
    /// Event arguments for proxies.
    /// </summary>
    /// <typeparam name="T">The proxy type.</typeparam>
    public class ProxyEventArgs<T> : EventArgs
        where T : class
    {
        /// <summary>
        /// Gets the proxy.
        /// </summary>
        public T Proxy { get; }

        /// <summary>
        /// Initializes a new instance of the <see cref="ProxyEventArgs{T}"/> class.
        /// </summary>
        /// <param name="proxy">The proxy.</param>
        /// <exception cref="ArgumentNullException">Thrown when the proxy is null.</exception>
        public ProxyEventArgs([NotNull] T proxy)
        {
            if (proxy == null)
            {
                throw new ArgumentNullException(nameof(proxy));
            }

            this.Proxy = proxy;
        }
    }
}

/*
 * Shared base for facades over a proxy contract T, holding the target device and an optional
 * credential provider. On first use it builds an invocation handler from a proxy factory and a
 * proxy cache, and every request then runs through that handler. Each execute method refuses to
 * run after disposal and lets ExceptionHandler translate failures. Subclasses supply the endpoint
 * name and may override the proxy settings, how the handler is created, and the per-proxy hook.
 */
using System;
using System.Runtime.CompilerServices;
using JetBrains.Annotations;
using BelneVel.CoreUtil.Attributes;

namespace BelneVel.OnlineServicesFacade
{
	using BelneVel.Contracts.DeviceInfoService;
	using BelneVel.CoreUtil.ExceptionHandling;
	using BelneVel.OnlineServicesFacade.Implementation;

	public abstract class FacadeBase<T> : IDisposable
		where T : class
	{
		private IInvocationHandler<T> invocationHandler;

		protected abstract string GetEndPointName();

		/// <summary>
		/// With this default target, IsLocalHost reports true.
		/// </summary>
		protected FacadeBase()
            : this(new DeviceInfo {BaseAddress = "localhost"}, null)
        {
		}
        
        protected FacadeBase(DeviceInfo target, ICredentialProvider credentialProvider)
		{
			if (target == null)
			{
				throw new ArgumentNullException("target");
			}

			Target = target;
			CredentialProvider = credentialProvider;
		}

		~FacadeBase()
		{
			Dispose(false);
		}

		public bool IsDisposed { get; private set; }

		public DeviceInfo Target { get; }

		protected ICredentialProvider CredentialProvider { get; }

		protected IInvocationHandler<T> InvocationHandler
		{
			get
			{
				// Built on first access, which is when GetEndPointName and GetProxySettings are
				// first called; the same handler then serves every later request.
				if (invocationHandler == null)
				{
					invocationHandler = CreateInvocationHandler();
				}

				return invocationHandler;
			}
		}

		/// <summary>
		///     Indicates whether or not this instance is a localhost instance
		/// </summary>
		protected bool IsLocalHost
		{
			get { return string.Equals(Target.BaseAddress, "localhost", StringComparison.InvariantCultureIgnoreCase); }
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		///     Create a new invocation handler
		/// </summary>
		protected virtual IInvocationHandler<T> CreateInvocationHandler()
		{
			var proxyFactory = new ProxyFactory<T>(Target, GetEndPointName(), GetProxySettings());
			// Routes each proxy the factory creates to the overridable OnProxyCreated(T).
			proxyFactory.ProxyCreated += OnProxyCreated;
			return new InvocationHandler<T>(new ProxyCache<T>(proxyFactory, CredentialProvider), IsLocalHost);
		}

		/// <summary>
		///     Called once a new proxy has been created
		/// </summary>
		protected void OnProxyCreated(object sender, ProxyEventArgs<T> e)
		{
			OnProxyCreated(e.Proxy);
		}

		protected virtual void OnProxyCreated(T proxy)
		{
		}

		protected virtual void Dispose(bool disposing)
		{
			// Calls from a finalizer and repeat calls do nothing. Reading InvocationHandler here
			// builds a handler if none exists yet and then disposes it, and IsDisposed is set even
			// if that disposal throws.
			if (IsDisposed || !disposing)
			{
				return;
			}

			try
			{
				InvocationHandler.Dispose();
			}
			finally
			{
				IsDisposed = true;
			}
		}

		protected void EnsureNotDisposed()
		{
			if (IsDisposed)
			{
				throw new ObjectDisposedException(string.Format(@"The ""{0}"" for target ""{1}"" is already disposed!", GetType().Name, Target));
			}
		}

        /// <summary>
        /// The request name defaults to the calling member's name. The only difference from
        /// ExecuteAsyncEndRequest is that forceUseExistingProxy is false here and true there.
        /// </summary>
        protected void ExecuteRequest(Action<T> request, [CallerMemberName] string requestName = null)
		{
			ExecuteInternal(request, requestName, false);
		}

        protected void ExecuteAsyncEndRequest(Action<T> request, [CallerMemberName] string requestName = null)
		{
            ExecuteInternal(request, requestName, true);
		}

		private void ExecuteInternal(Action<T> request, string requestName, bool forceUseExistingProxy)
		{
			EnsureNotDisposed();
			try
			{
				InvocationHandler.ExecuteRequest(request, requestName, forceUseExistingProxy);
			}
			catch (Exception ex)
			{
				// A translated exception is thrown in place of the original; a null result
				// rethrows the original with its stack trace intact.
				var exception = ExceptionHandler.Handle(ex, Target);
				if (exception != null)
				{
					throw exception;
				}

				throw;
			}
		}

        protected TResponse ExecuteRequest<TResponse>(
            [NotNull] Func<T, TResponse> request, [CallerMemberName] string requestName = null)
		{
			return ExecuteInternal(request, requestName, false);
		}

        protected TResponse ExecuteAsyncEndRequest<TResponse>(
            [NotNull] Func<T, TResponse> request, [CallerMemberName] string requestName = null)
		{
            return ExecuteInternal(request, requestName, true);
		}

		private TResponse ExecuteInternal<TResponse>(Func<T, TResponse> request, string requestName, bool forceUseExistingProxy)
		{
			EnsureNotDisposed();
			try
			{
				return InvocationHandler.ExecuteRequest(request, requestName, forceUseExistingProxy);
			}
			catch (Exception ex)
			{
				var exception = ExceptionHandler.Handle(ex, Target);
				if (exception != null)
				{
					throw exception;
				}

				throw;
			}
		}

		/// <summary>
		/// Subclasses may override this to change the settings given to the proxy factory.
		/// </summary>
		protected virtual ProxySettings GetProxySettings()
		{
			return ProxySettings.Default();
		}

		protected void OnInvocationCompleted(IAsyncResult asyncResult)
		{
			// Only an AsyncStateInternal state triggers the caller's callback; any other state is
			// ignored.
			var internalState = asyncResult.AsyncState as AsyncStateInternal;
			internalState?.InvokeOriginalCallback(asyncResult);
		}
	}
}

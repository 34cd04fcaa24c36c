/*
 * Executes a delegate against a service proxy of type T, with or without a result; the result form
 * may return null.
 */
using System;

using JetBrains.Annotations;

namespace BelneVel.OnlineServicesFacade
{
  public interface IInvocationHandler<T>: IDisposable
    where T : class
  {
    void ExecuteRequest([NotNull]Action<T> request, [NotNull] string requestName, bool forceUseExistingProxy);

    [CanBeNull]
    TResponse ExecuteRequest<TResponse>([NotNull] Func<T, TResponse> request, [CanBeNull] string requestName,
      bool forceUseExistingProxy);
  }
}

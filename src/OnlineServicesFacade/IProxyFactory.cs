/*
 * Creates proxies of type T for a target device, using its settings and a credential provider.
 */
using BelneVel.Contracts.DeviceInfoService;
using JetBrains.Annotations;

namespace BelneVel.OnlineServicesFacade
{
  public interface IProxyFactory<out T>
  {
    ProxySettings ProxySettings { get; }

    DeviceInfo Target { get; }

    T CreateProxy([NotNull] ICredentialProvider credentialProvider);
  }
}

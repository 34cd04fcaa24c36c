/*
 * Per-device credential store of one MessageCredentialType, with get, set, confirm and reject
 * operations keyed by DeviceInfo; GetCredentials is annotated never to return null, while
 * TryGetCredentials reports success through its result.
 */
using System.ServiceModel;

using BelneVel.Contracts.DeviceInfoService;
using JetBrains.Annotations;

namespace BelneVel.OnlineServicesFacade
{
	public interface ICredentialProvider
	{
		MessageCredentialType CredentialType { get; }

		void ConfirmCredentials(DeviceInfo target);

        [NotNull]
        object GetCredentials([NotNull] DeviceInfo target);

		void SetCredentials([NotNull] DeviceInfo target, object credentials);

        void RejectCredentials([NotNull] DeviceInfo target);

		bool TryGetCredentials(DeviceInfo target, out object credentials);
	}
}

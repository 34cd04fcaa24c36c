using System;
using System.Globalization;
using System.IdentityModel.Tokens;
using System.Linq;
using System.Net;
using System.Security.Cryptography.X509Certificates;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.ServiceModel.Security;
using System.Threading;
using BelneVel.Contracts.DataAccess;
using BelneVel.Contracts.DeviceInfoService;
using BelneVel.Contracts.Security;
using BelneVel.CoreUtil.ExceptionHandling;
using BelneVel.OnlineServicesFacade;
using BelneVel.OnlineServicesFacade.Implementation;
using Xunit;

namespace BelneVel.Tests
{
    public class DataAccessTests
    {
        // App.config moves DataAccess to this port; the stand-ins listen there.
        private const string Port = "--port 49102";

        private static FullDeviceInfo Target()
        {
            // HostName rc1 and BaseAddress make up the device text in the expected error messages,
            // as "rc1 (address)".
            return new FullDeviceInfo("R1", "C1") { HostName = "rc1", BaseAddress = StandIn.Address };
        }

        private static DataValue Value(string name, object value)
        {
            // Each value lies in the vars group with one timestamped sample, which Read returns as
            // CurrentValue.
            return new DataValue { Identifier = new DataIdentifier(name, "vars"), Values = new[] { new TimestampedValue(value) } };
        }

        [Fact]
        public void WrittenValuesAreReadBack()
        {
            using (var controller = new StandIn("--id R1 --cell C1 " + Port))
            using (var facade = new DataAccessFacade(Target()))
            {
                // The single Write reports success as null, while the array overload returns an
                // empty array.
                Assert.Null(facade.Write(Value("a", 1)));
                Assert.Empty(facade.Write(new[] { Value("b", "text"), Value("c", new[] { 1.5, 2.5 }) }));

                // Identifiers match ignoring case: a in vars is read back as A in VARS.
                Assert.Equal(1, facade.Read(new DataIdentifier("A", "VARS")).CurrentValue.Value);
                var values = facade.Read(new[] { new DataIdentifier("b", "vars"), new DataIdentifier("c", "vars"), new DataIdentifier("never", "vars") });
                Assert.Equal("text", values[0].CurrentValue.Value);
                Assert.Equal(new[] { 1.5, 2.5 }, values[1].CurrentValue.Value);
                Assert.True(values[0].Exists);
                // A never-written identifier still yields an entry, with Exists false and the
                // requested identifier, in its place in request order.
                Assert.False(values[2].Exists);
                Assert.Equal("never", values[2].Identifier.Name);

                // An empty name fails per value: alone it gives an error, and beside the valid d
                // it gives exactly one.
                Assert.NotNull(facade.Write(Value(string.Empty, 1)));
                Assert.Single(facade.Write(new[] { Value("d", 4), Value(string.Empty, 5) }));
                // Before each operation the facade asked the roles lookup with the service
                // contract's full name and the operation name.
                Assert.True(controller.Logged("GetRoles BelneVel.Contracts.DataAccess.IDataAccessService Write"));
                Assert.True(controller.Logged("GetRoles BelneVel.Contracts.DataAccess.IDataAccessService Read"));
            }
        }

        [Fact]
        public void BeginAndEndReadAndWriteWithAndWithoutCallback()
        {
            using (new StandIn("--id R1 --cell C1 " + Port))
            using (var facade = new DataAccessFacade(Target()))
            {
                MessageInfo[] written = null;
                object state = null;
                var done = new ManualResetEventSlim();
                // The callback ends the write itself and signals the event; the state "w" comes
                // back as AsyncState.
                facade.BeginWrite(new[] { Value("x", 7) }, r =>
                {
                    state = r.AsyncState;
                    written = facade.EndWrite(r);
                    done.Set();
                }, "w");
                // A bounded wait, so a callback that never comes fails the test instead of hanging
                // it.
                Assert.True(done.Wait(TimeSpan.FromSeconds(20)));
                Assert.Equal("w", state);
                // EndWrite gives an empty array, not null, when every value was written.
                Assert.Empty(written);

                // Without a callback, EndRead blocks until the result is in.
                var read = facade.BeginRead(new[] { new DataIdentifier("x", "vars") }, null, "r");
                Assert.Equal("r", read.AsyncState);
                Assert.Equal(7, facade.EndRead(read).Single().CurrentValue.Value);
                // An IAsyncResult from an unrelated delegate call is refused with
                // ArgumentException.
                Assert.Throws<ArgumentException>(() => facade.EndRead(new Action(() => { }).BeginInvoke(null, null)));
            }
        }

        [Fact]
        public void LocalhostSkipsTheRolesLookup()
        {
            using (var controller = new StandIn("--id R1 --cell C1 " + Port, inControllerNamespace: false))
            using (var facade = new DataAccessFacade())
            {
                Assert.Null(facade.Write(Value("a", 1)));
                Assert.True(controller.Logged("Write"));
                Assert.DoesNotContain(controller.Lines, l => l.Contains("GetRoles"));
            }
        }

        [Fact]
        public void CallersCultureReachesTheService()
        {
            var culture = Thread.CurrentThread.CurrentUICulture;
            Thread.CurrentThread.CurrentUICulture = CultureInfo.GetCultureInfo("de-DE");
            try
            {
                using (var controller = new StandIn("--id R1 --cell C1 " + Port))
                using (var facade = new DataAccessFacade(Target()))
                {
                    facade.Read(new DataIdentifier("a"));
                    Assert.True(controller.Logged("Read a [culture de-DE]"));
                }
            }
            finally
            {
                Thread.CurrentThread.CurrentUICulture = culture;
            }
        }

        [Fact]
        public void ServicesConfigurationEntryWinsOverTheTable()
        {
            // DataAccess comes from the servicesConfiguration section (port 49102), while
            // DataAccessBasicAuthentication, absent there, comes from the table with 49002; an
            // unknown name gives null.
            var configured = ProxyFactoryHelper.GetClientConfiguration("DataAccess");
            Assert.Equal(49102, configured.Port);
            Assert.Equal("DataAccess", configured.EndpointName);
            var table = ProxyFactoryHelper.GetClientConfiguration("DataAccessBasicAuthentication");
            Assert.Equal(49002, table.Port);
            Assert.Equal("DataAccessBasicAuthentication", table.EndpointName);
            Assert.Null(ProxyFactoryHelper.GetClientConfiguration("NoSuchService"));
        }

        [Fact]
        public void RolesWithoutTheDefaultRoleUseTheUserNameProxy()
        {
            using (new StandIn("--id R1 --cell C1 --roles Operator,Expert " + Port))
            {
                var credentials = new Credentials(new NetworkCredential("user", "secret"));
                var factory = new RecordingProxyFactory(Target());
                var handler = new InvocationHandler<IAsyncDataAccessService>(new ProxyCache<IAsyncDataAccessService>(factory, credentials), false);

                var response = handler.ExecuteRequest(p => p.Read(new RequestReadDataAccess { Identifiers = new[] { new DataIdentifier("a") } }), "Read", false);

                Assert.False(response.DataValues.Single().Exists);
                Assert.Equal(SecurityMode.TransportWithMessageCredential, factory.Binding.Security.Mode);
                Assert.Equal(MessageCredentialType.UserName, factory.Binding.Security.Message.ClientCredentialType);
                // The requested address uses the secured endpoint name on the table port 49002,
                // not the configured DataAccess port.
                Assert.Equal($"net.tcp://{StandIn.Address}:49002/DataAccessBasicAuthentication", factory.Address.Uri.ToString());
                Assert.Equal("user", factory.Factory.Credentials.UserName.UserName);
                Assert.Equal("secret", factory.Factory.Credentials.UserName.Password);
                var validator = factory.Factory.Credentials.ServiceCertificate.Authentication.CustomCertificateValidator;
                // The custom validator does not accept a certificate for carrying the expected
                // issuer name alone.
                Assert.Throws<SecurityTokenValidationException>(() => validator.Validate(new X509Certificate2(Convert.FromBase64String(SelfSignedWithTheIssuersName))));
                // One successful call confirmed the credentials once.
                Assert.Equal(1, credentials.Confirmed);

                // A MessageSecurityException from the call reaches the caller unchanged and counts
                // as one rejection of the credentials.
                Assert.Throws<MessageSecurityException>(() => handler.ExecuteRequest<object>(p => throw new MessageSecurityException("denied"), "Write", false));
                Assert.Equal(1, credentials.Rejected);

                using (var facade = new DataAccessFacade(Target()))
                    Assert.Throws<InvalidOperationException>(() => facade.Read(new DataIdentifier("a")));
                // A string in place of a NetworkCredential, or the Windows credential type, makes
                // CreateProxy throw NotSupportedException.
                Assert.Throws<NotSupportedException>(() => factory.CreateProxy(new Credentials("not a NetworkCredential")));
                Assert.Throws<NotSupportedException>(() => factory.CreateProxy(new Credentials(null) { CredentialType = MessageCredentialType.Windows }));
            }
        }

        [Fact]
        public void RemovingTheProxyOfARequestLetsTheNextRequestMakeANewOne()
        {
            using (new StandIn("--id R1 --cell C1 " + Port))
            {
                // A real ProxyFactory for the DataAccess endpoint with default settings and no
                // credential provider.
                var cache = new ProxyCache<IAsyncDataAccessService>(new ProxyFactory<IAsyncDataAccessService>(Target(), "DataAccess", ProxySettings.Default()), null);
                var handler = new InvocationHandler<IAsyncDataAccessService>(cache, true);
                var read = new RequestReadDataAccess { Identifiers = new[] { new DataIdentifier("a") } };
                handler.ExecuteRequest(p => p.Read(read), "Read", false);

                // Drops the cached proxy for Read, so the next Read has to build a new one and
                // must still succeed.
                cache.RemoveProxyForRequest("Read");

                Assert.False(handler.ExecuteRequest(p => p.Read(read), "Read", false).DataValues.Single().Exists);
            }
        }

        [Fact]
        public void ServiceFaultsBecomeOnlineServiceFaultExceptions()
        {
            using (new StandIn("--id R1 --cell C1 " + Port))
            {
                var facade = new DataAccessFacade(Target());
                var fault = Assert.Throws<OnlineServiceFaultException>(() => facade.Read(new DataIdentifier(string.Empty)));
                Assert.Equal("A data identifier needs a name.", fault.MessageInfo.Message);
                Assert.Equal("R1", fault.MessageInfo.ItemList["TargetDeviceID"]);
                Assert.Same(facade.Target, fault.TargetDevice);
                Assert.IsType<FaultException<MessageInfo>>(fault.InnerException);

                facade.Dispose();
                // After Dispose, later calls throw ObjectDisposedException.
                Assert.Throws<ObjectDisposedException>(() => facade.Read(new DataIdentifier("a")));
            }
        }

        private static string Text(OnlineServiceFaultException e)
        {
            // Rebuilds the user-facing text by formatting the common resource string for the
            // message key with the message arguments.
            return string.Format(ExceptionHandler.CommonResourceManager.GetString(e.MessageInfo.MessageKey), e.MessageInfo.MessageArguments.ToArray());
        }

        private static OnlineServiceFaultException Handle(Exception ex, string serviceName = null)
        {
            // Every mapping must keep the original exception as inner exception and name device
            // R1; the helper asserts both before returning.
            var e = ExceptionHandler.Handle(ex, Target(), serviceName);
            Assert.Same(ex, e.InnerException);
            Assert.Equal("R1", e.MessageInfo.ItemList["TargetDeviceID"]);
            return e;
        }

        [Fact]
        public void CommunicationFailuresAreMappedToErrorCodes()
        {
            var e = Handle(new EndpointNotFoundException("gone"));
            Assert.Equal((int)ErrorCode.EndpointNotFound, e.MessageInfo.Code);
            // Without a service name the text names only the device; with DataAccess given, the
            // service is named as well.
            Assert.Equal("The service endpoint on rc1 (169.254.60.2) was not found: gone", Text(e));
            Assert.Equal(ExceptionSource.Environment, e.MessageInfo.Source);

            e = Handle(new EndpointNotFoundException("gone"), "DataAccess");
            Assert.Equal("The service DataAccess was not found on rc1 (169.254.60.2): gone", Text(e));
            e = Handle(new TimeoutException("slow"));
            Assert.Equal((int)ErrorCode.ClientSiteTimeOut, e.MessageInfo.Code);
            Assert.Equal("The request to rc1 (169.254.60.2) timed out: slow", Text(e));
            // A plain FaultException maps to Unknown and a plain CommunicationException to
            // GeneralCommunicationError.
            Assert.Equal((int)ErrorCode.Unknown, Handle(new FaultException("plain")).MessageInfo.Code);
            Assert.Equal((int)ErrorCode.GeneralCommunicationError, Handle(new CommunicationException("broken")).MessageInfo.Code);

            // An InvalidOperationException is not mapped and gives null, and an
            // OnlineServiceFaultException is returned as the same object rather than wrapped
            // again.
            Assert.Null(ExceptionHandler.Handle(new InvalidOperationException(), Target()));
            var wrapped = new OnlineServiceFaultException(new MessageInfo());
            Assert.Same(wrapped, ExceptionHandler.Handle(wrapped, Target()));
        }

        [Fact]
        public void SecurityFailuresAreMappedToErrorCodes()
        {
            // A security fault carrying the InvalidCredentials code in the security namespace, as
            // inner exception, yields InvalidCredentialsException with the Permission source.
            var invalid = new FaultException("invalid", new FaultCode(SecurityFaultCodes.InvalidCredentials, SecurityFaultCodes.Namespace));
            var e = Handle(new MessageSecurityException("denied", invalid));
            Assert.IsType<InvalidCredentialsException>(e);
            Assert.Equal((int)ErrorCode.InvalidCredentials, e.MessageInfo.Code);
            Assert.Equal(ExceptionSource.Permission, e.MessageInfo.Source);
            Assert.Equal("The credentials for rc1 (169.254.60.2) are not valid.", Text(e));

            // Without such an inner fault the code is SecurityViolation; an InvalidSecurity
            // subcode under a sender code gives InvalidSecurityToken, and
            // SecurityAccessDeniedException gives NoCredentialsAvailable.
            Assert.Equal((int)ErrorCode.SecurityViolation, Handle(new MessageSecurityException("denied")).MessageInfo.Code);
            var token = new FaultException("invalid", FaultCode.CreateSenderFaultCode(new FaultCode(SecurityFaultCodes.InvalidSecurity)));
            Assert.Equal((int)ErrorCode.InvalidSecurityToken, Handle(new MessageSecurityException("denied", token)).MessageInfo.Code);
            Assert.Equal((int)ErrorCode.NoCredentialsAvailable, Handle(new SecurityAccessDeniedException("denied")).MessageInfo.Code);
        }

        /// <summary>
        /// A self-signed certificate whose issuer is the name the user-name proxy expects of the
        /// controller's certificate; no trusted root stands behind it.
        /// </summary>
        private const string SelfSignedWithTheIssuersName = "MIIDsTCCApmgAwIBAgIUewTQ3eFKsVy2oaFwZXyKPMPGwrswDQYJKoZIhvcNAQELBQAwZzELMAkGA1UEBhMCREUxFDASBgNVBAgMC0RldXRzY2hsYW5kMSAwHgYDVQQKDBdFeGFtcGxlIEF1dG9tYXRpb24gR21iSDEgMB4GA1UEAwwXRXhhbXBsZSBBdXRvbWF0aW9uIEdtYkgwIBcNMjYxMjE2MTMxNjMxWhgPMjEyNjExMjIxMzE2MzFaMGcxCzAJBgNVBAYTAkRFMRQwEgYDVQQIDAtEZXV0c2NobGFuZDEgMB4GA1UECgwXRXhhbXBsZSBBdXRvbWF0aW9uIEdtYkgxIDAeBgNVBAMMF0V4YW1wbGUgQXV0b21hdGlvbiBHbWJIMIIBIjANBgkqhkiG9w0BAQEFAAOCAQ8AMIIBCgKCAQEAokzIsZUU2X2SJ8xBMyXdoH0jG1UCG1NgVIyrB5bFFujS34v/DY3ZjFGg/V//6z7rGOJNaDnOmoeQRcFKSXXGl+jy2hnjPKm0zzVhaMifMAnKNO7VJLSqkwlDfPyq0VNH90mLHS7JJXn349TpPZJJHUkT13EHRNR0uk5KJe1oCyMOFy9/8FvIs7ddtabapIo5OBW/qH1ZYCU76YHd5jBik+SiosfVXqAHspPp4aMLYCMwCdfPD/XXo/XaLRxuG0DNzBalpcZECOGJ1qRvLM+Ef3FTOo8rff6wyTLeMgFkYNsitHmxavRJs9dXmzsVOs0/Q7RzGZB3CfIIj/96E1XZxQIDAQABo1MwUTAdBgNVHQ4EFgQUq9L2JkXzK3WIs5HS3YY12pOCGcYwHwYDVR0jBBgwFoAUq9L2JkXzK3WIs5HS3YY12pOCGcYwDwYDVR0TAQH/BAUwAwEB/zANBgkqhkiG9w0BAQsFAAOCAQEARRyHnRbJ8iF2kiCEf98skyUzcud8XfZaKJ0bG91Z0aywIAuswkQDrpWkTgthCHjQoYnm2WWjrsQCe7f2KFsIOrAYu7+hFPz+UetqGlIB61n2gxfIQO3O3f3S1Br0AsKVrsL7CtOJG1Y0dOw9q4r7+X7hM4l4odt31o6nGGXZ+uFcLfzZxBJKq2b31VXpb/2W5iwDJKLHmjD4JEcJhELT02ywnHmQ+ub/7t4PX257A2znV4rXSR527OL28qKaiTJl0XNw1qSU3BgpjaaOPFbhaCzlODFy8NdBiYCZ62G+aqmpHKFk/zCQkMmGuVOw4h9b6rU35dRiT+JK0A9aQ4ByOw==";

        /// <summary>
        /// Mono cannot build the user-name binding, so the channel is made with a plain binding to
        /// the stand-in's DataAccess endpoint; what the factory asked for is recorded.
        /// </summary>
        private sealed class RecordingProxyFactory : ProxyFactory<IAsyncDataAccessService>
        {
            public RecordingProxyFactory(DeviceInfo target)
                : base(target, "DataAccess", ProxySettings.Default())
            {
            }

            public NetTcpBinding Binding { get; private set; }

            public EndpointAddress Address { get; private set; }

            public ChannelFactory<IAsyncDataAccessService> Factory { get; private set; }

            protected override ChannelFactory<IAsyncDataAccessService> CreateChannelFactory(Binding binding, EndpointAddress endpointAddress)
            {
                Binding = (NetTcpBinding)binding;
                Address = endpointAddress;
                var plain = new EndpointAddress($"net.tcp://{StandIn.Address}:49102/DataAccess");
                return Factory = base.CreateChannelFactory(new NetTcpBinding(SecurityMode.None, true), plain);
            }
        }

        private sealed class Credentials : ICredentialProvider
        {
            /// <summary>
            /// Whatever the test passes is handed out as is by both getters; the factory decides
            /// whether it is usable.
            /// </summary>
            private readonly object credentials;

            public Credentials(object credentials)
            {
                this.credentials = credentials;
            }

            /// <summary>
            /// UserName unless a test sets Windows to check the refusal.
            /// </summary>
            public MessageCredentialType CredentialType { get; set; } = MessageCredentialType.UserName;

            public int Confirmed { get; private set; }

            public int Rejected { get; private set; }

            /// <summary>
            /// Counted so tests can check how often the handler confirmed or rejected the
            /// credentials.
            /// </summary>
            public void ConfirmCredentials(DeviceInfo target) => Confirmed++;

            public object GetCredentials(DeviceInfo target) => credentials;

            public void SetCredentials(DeviceInfo target, object value) => throw new NotSupportedException();

            public void RejectCredentials(DeviceInfo target) => Rejected++;

            /// <summary>
            /// Reports success even when the stored credentials are null.
            /// </summary>
            public bool TryGetCredentials(DeviceInfo target, out object value)
            {
                value = credentials;
                return true;
            }
        }
    }
}

/*
 * Turns exceptions from online service calls into OnlineServiceFaultException objects that carry a
 * MessageInfo with an error code, a localized message and the target device. Handle checks the
 * exception's type in a fixed order to choose a source and an ErrorCode, and builds the
 * MessageInfo through CreateErrorInfo. CreateErrorInfo takes its message text from
 * GetErrorMessage, which reads the shared CommonResourceManager. GetOnlineServiceFaultException
 * then adds the host to the arguments and picks the exception class to return.
 */
#pragma warning disable 649

namespace BelneVel.OnlineServicesFacade.Implementation
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Resources;
    using System.ServiceModel;
    using System.ServiceModel.Security;

    using BelneVel.Contracts.DeviceInfoService;
    using BelneVel.Contracts.Security;
    using BelneVel.CoreUtil.ExceptionHandling;

    internal static class ExceptionHandler
    {
        private static ResourceManager resourceMan;

        public static ResourceManager CommonResourceManager
        {
            // Created on first access and then reused; it reads strings from the same resource
            // base name that CreateErrorInfo records as MessageResource.
            get => resourceMan ?? (resourceMan = new ResourceManager("BelneVel.Contracts.OnlineServices.Common", typeof(IDeviceInfoService).Assembly));
        }

        /// <summary>
        /// Handles exceptions that occurred in trying to establish a connection.
        /// </summary>
        /// <param name="ex">The exception to be wrapped.</param>
        /// <param name="target">The target RCD.</param>
        /// <returns>The wrapped exception.</returns>
        public static OnlineServiceFaultException Handle(Exception ex, DeviceInfo target)
        {
            return Handle(ex, target, null);
        }

        /// <summary>
        /// Handles exceptions that occurred in trying to establish a connection.
        /// </summary>
        /// <param name="ex">The exception to be wrapped.</param>
        /// <param name="target">The target RCD.</param>
        /// <param name="serviceName">The name of the service which was used when the error occurred.</param>
        /// <returns>The wrapped exception.</returns>
        public static OnlineServiceFaultException Handle(Exception ex, DeviceInfo target, string serviceName)
        {
            // An exception that is already wrapped is returned unchanged, so wrapping it a second
            // time adds nothing.
            if (ex is OnlineServiceFaultException onlineServiceFaultException)
            {
                return onlineServiceFaultException;
            }

            if (ex is FaultException<MessageInfo> typedFaultException && typedFaultException.Detail != null)
            {
                // The ID is added only when it is missing, so a device ID already set in the
                // service's detail is kept.
                if (Equals(target, null) == false && typedFaultException.Detail.ItemList.ContainsKey("TargetDeviceID") == false)
                {
                    typedFaultException.Detail.ItemList.Add("TargetDeviceID", target.Id);
                }

                // if we can handle the response by its error code -> do that
                return GetOnlineServiceFaultException(typedFaultException, target, typedFaultException.Detail);
            }

            MessageInfo errorInfo = null;

            // FaultException derives from CommunicationException, so setting errorInfo here stops
            // the general communication branch below from replacing it.
            if (ex is FaultException serviceException)
            {
                errorInfo = CreateErrorInfo(ExceptionSource.Environment, ErrorCode.Unknown, target, serviceException);
            }

            // Each security branch returns early, so a security exception never reaches the checks
            // that append ex.Message.
            if (ex is MessageSecurityException securityViolation)
            {
                var securityFault = securityViolation.InnerException as FaultException;
                ErrorCode securityErrorCode;
                if (SecurityFaultCodes.AreEqual(securityFault?.Code, SecurityFaultCodes.InvalidCredentials))
                {
                    securityErrorCode = ErrorCode.InvalidCredentials;
                }
                else if (!SecurityFaultCodes.InvalidSecurity.Equals(securityFault?.Code?.SubCode?.Name, StringComparison.OrdinalIgnoreCase))
                {
                    // Any sub-code other than InvalidSecurity, including a missing inner fault,
                    // counts as a general security violation.
                    securityErrorCode = ErrorCode.SecurityViolation;
                }
                else if (securityViolation.HResult == -2146233087)
                {
                    securityErrorCode = ErrorCode.InvalidSecurityToken;
                }
                else
                {
                    securityErrorCode = ErrorCode.InvalidSecurity;
                }

                return GetOnlineServiceFaultException(ex, target, CreateErrorInfo(ExceptionSource.Permission, securityErrorCode, target, securityViolation));
            }

            if (ex is EndpointNotFoundException endPointNotFound)
            {
                // When a service name is given, the ServiceNotFound message gets it as its first
                // argument. Without one, EndpointNotFound keeps the exception text instead.
                errorInfo = (serviceName == null) ? CreateErrorInfo(ExceptionSource.Environment, ErrorCode.EndpointNotFound, target, endPointNotFound) : CreateErrorInfo(ExceptionSource.Environment, ErrorCode.ServiceNotFound, target, serviceName);
            }

            // This must come before the CommunicationException check, because
            // SecurityAccessDeniedException derives from it and would otherwise be reported as a
            // general communication error.
            if (errorInfo == null && ex is SecurityAccessDeniedException accessDeniedException)
            {
                // SecurityAccessDeniedException happens when there is no certificate and we try to connect via net.tcp
                errorInfo = CreateErrorInfo(ExceptionSource.Environment, ErrorCode.NoCredentialsAvailable, target, accessDeniedException);
                return GetOnlineServiceFaultException(ex, target, errorInfo);
            }

            if (errorInfo == null && ex is CommunicationException communicationException)
            {
                errorInfo = CreateErrorInfo(ExceptionSource.Environment, ErrorCode.GeneralCommunicationError, target, communicationException);
            }

            if (errorInfo == null && ex is TimeoutException timeoutException)
            {
                errorInfo = CreateErrorInfo(ExceptionSource.Environment, ErrorCode.ClientSiteTimeOut, target, timeoutException);
            }

            if (errorInfo != null)
            {
                if (Equals(errorInfo.MessageArguments, null))
                {
                    errorInfo.MessageArguments = new List<string>();
                }

                // Message was already formatted inside CreateErrorInfo, so this argument is only
                // stored in MessageArguments and does not change the text.
                errorInfo.MessageArguments.Add(ex.Message);
                return GetOnlineServiceFaultException(ex, target, errorInfo);
            }

            // Types not matched above give null, so callers must be ready to receive no wrapper.
            return null;
        }

        internal static MessageInfo CreateErrorInfo(ExceptionSource exceptionSource, ErrorCode code, DeviceInfo target, Exception ex, params string[] args)
        {
            // Example: code ServiceNotFound with args ["Svc"] gives the key
            // "OnlineServicesFacade_ErrorServiceNotFound", the arguments ["Svc"] and a message
            // formatted with "Svc" as {0}.
            var result = new MessageInfo(exceptionSource, (int)code)
            {
                Message = GetErrorMessage(code, args),
                MessageKey = "OnlineServicesFacade_Error" + code,
                MessageResource = "BelneVel.Contracts.OnlineServices.Common",
                MessageArguments = new List<string>(args),
                Sender = typeof(ExceptionHandler).Assembly.FullName
            };

            if (ex != null)
            {
                result.ItemList.Add("Exception", ex.ToString());
            }

            // A new MessageInfo normally has no TargetDeviceID yet, but the check keeps the rule
            // used in Handle.
            if (Equals(target, null) == false && result.ItemList.ContainsKey("TargetDeviceID") == false)
            {
                result.ItemList.Add("TargetDeviceID", target.Id);
            }

            return result;
        }

        internal static MessageInfo CreateErrorInfo(ExceptionSource exceptionSource, ErrorCode code, DeviceInfo target, params string[] args)
        {
            return CreateErrorInfo(exceptionSource, code, target, null, args);
        }

        private static string GetErrorMessage(ErrorCode code, params string[] args)
        {
            // Placeholders fill the format slots that callers leave empty, so a resource string
            // with up to ten slots can still be formatted with fewer arguments. Passing more than
            // ten args makes CopyTo throw.
            object[] parameters =
            {
                "?P0", "?P1", "?P2", "?P3", "?P4",
                "?P5", "?P6", "?P7", "?P8", "?P9"
            };

            if (args != null && args.Length > 0)
            {
                args.CopyTo(parameters, 0);
            }

            var errorMsg = CommonResourceManager.GetString("OnlineServicesFacade_Error" + code);
            // If the resource key is missing, the message falls back to the enum name, for example
            // "ServiceNotFound".
            return errorMsg != null ? string.Format(CultureInfo.CurrentUICulture, errorMsg, parameters) : code.ToString();
        }

        private static OnlineServiceFaultException GetOnlineServiceFaultException(Exception ex, DeviceInfo target, MessageInfo messageInfo)
        {
            // Only a FullDeviceInfo provides host details. For any other target, TargetDevice
            // stays null and no host argument is added.
            var targetHost = target as FullDeviceInfo;
            if (targetHost != null)
            {
                if (Equals(messageInfo.MessageArguments, null))
                {
                    messageInfo.MessageArguments = new List<string>();
                }

                messageInfo.MessageArguments.Add(targetHost.HostName + " (" + targetHost.BaseAddress + ")");
            }

            // An InvalidCredentials code is returned as the InvalidCredentialsException subtype,
            // so callers can catch it separately.
            if (messageInfo.Code == (int)ErrorCode.InvalidCredentials)
            {
                return new InvalidCredentialsException(messageInfo, targetHost, ex);
            }

            return new OnlineServiceFaultException(messageInfo, ex)
            {
                TargetDevice = targetHost
            };
        }
    }
}

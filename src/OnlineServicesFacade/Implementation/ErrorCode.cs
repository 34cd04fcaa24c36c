/*
 * Error codes for connection, timeout and security failures; Unknown is zero and so the default,
 * and the groups are numbered apart, 1 to 2 and 99 to 110.
 */
namespace BelneVel.OnlineServicesFacade.Implementation
{
  public enum ErrorCode
  {
    Unknown = 0,

    EndpointNotFound = 1,

    ServiceNotFound = 2,

    GeneralCommunicationError = 99,

    ClientSiteTimeOut = 100,

    KeepAliveTimeOut = 101,

    ControllerNotReachable = 102,

    InvalidChecksum = 103,

    InvalidCredentials = 104,

    NoCredentialsAvailable = 105,

    SecurityValidation = 106,

    SecurityValidationClockSkew = 107,

    SecurityViolation = 108,

    InvalidSecurityToken = 109,

    InvalidSecurity = 110,
  }
}

namespace BelneVel.OnlineServicesFacade
{
    using System;
    using System.Runtime.Serialization;

    using BelneVel.Contracts.DeviceInfoService;
    using BelneVel.CoreUtil.ExceptionHandling;
    using BelneVel.OnlineServicesFacade.Implementation;

    /// <summary>
    /// The credentials are not valid.
    /// </summary>
    [Serializable]
    public class InvalidCredentialsException : OnlineServiceFaultException
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="InvalidCredentialsException"/> class.
        /// </summary>
        public InvalidCredentialsException()
            : base(ExceptionHandler.CreateErrorInfo(ExceptionSource.Permission, ErrorCode.InvalidCredentials, null))
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="InvalidCredentialsException"/> class.
        /// The credentials are not valid.
        /// </summary>
        /// <param name="innerException">The exception to wrap.</param>
        public InvalidCredentialsException(Exception innerException)
            : base(ExceptionHandler.CreateErrorInfo(ExceptionSource.Permission, ErrorCode.InvalidCredentials, null, innerException), innerException)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="InvalidCredentialsException"/> class.
        /// The credentials are not valid.
        /// </summary>
        /// <param name="target">The RCD this problem is related to.</param>
        /// <param name="innerException">The exception to wrap.</param>
        public InvalidCredentialsException(FullDeviceInfo target, Exception innerException)
            : base(ExceptionHandler.CreateErrorInfo(ExceptionSource.Permission, ErrorCode.InvalidCredentials, null, innerException), innerException)
        {
            // The base constructors leave TargetDevice unset, so the device has to be attached
            // here after the error info has been built.
            this.TargetDevice = target;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="InvalidCredentialsException"/> class.
        /// </summary>
        /// <param name="messageInfo">The message info.</param>
        /// <param name="fullDeviceInfo">Additional information about the device we attempted to connect to.</param>
        /// <param name="innerException">The exception to wrap.</param>
        public InvalidCredentialsException(MessageInfo messageInfo, FullDeviceInfo fullDeviceInfo, Exception innerException)
            : base(messageInfo, innerException)
        {
            // The caller supplies a ready MessageInfo, so no error info is created here; the
            // handler uses this overload to keep the arguments it has already appended.
            this.TargetDevice = fullDeviceInfo;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="InvalidCredentialsException"/> class.
        /// </summary>
        /// <param name="info">A SerializationInfo object that contains information about the thrown exception.</param>
        /// <param name="context">A StreamingContext object that provides the context of the thrown exception.</param>
        protected InvalidCredentialsException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}

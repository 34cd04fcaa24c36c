namespace BelneVel.OnlineServicesFacade
{
    using System;
    using System.Runtime.Serialization;

    using BelneVel.Contracts.DeviceInfoService;
    using BelneVel.CoreUtil.ExceptionHandling;
    using BelneVel.OnlineServicesFacade.Implementation;

    /// <summary>
    /// Represents an exception that was thrown directly or indirectly on the online services layer and was wrapped during serialization.
    /// </summary>
    [Serializable]
    public class OnlineServiceFaultException : LocalizableException
    {
        /// <summary>
        /// Gets or sets Additional information about the device we attempted to connect to when this exception was thrown.
        /// </summary>
        public FullDeviceInfo TargetDevice { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="OnlineServiceFaultException"/> class.
        /// </summary>
        public OnlineServiceFaultException()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="OnlineServiceFaultException"/> class.
        /// </summary>
        /// <param name="error">The error info.</param>
        public OnlineServiceFaultException(MessageInfo error)
            : this(error, SeverityLevel.Error, LogLevel.None)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="OnlineServiceFaultException"/> class.
        /// </summary>
        /// <param name="error">The error info.</param>
        /// <param name="severityLevel">The severity level.</param>
        /// <param name="logLevel">The log level.</param>
        public OnlineServiceFaultException(MessageInfo error, SeverityLevel severityLevel, LogLevel logLevel)
            : base(error, severityLevel, logLevel)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="OnlineServiceFaultException"/> class.
        /// </summary>
        /// <param name="error">The error info.</param>
        /// <param name="inner">The inner.</param>
        public OnlineServiceFaultException(MessageInfo error, Exception inner)
            : base(error, inner)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="OnlineServiceFaultException"/> class.
        /// </summary>
        /// <param name="info">A SerializationInfo object that contains information about the thrown exception.</param>
        /// <param name="context">A StreamingContext object that provides the context of the thrown exception.</param>
        protected OnlineServiceFaultException(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="OnlineServiceFaultException"/> class.
        /// </summary>
        /// <param name="exceptionSource">The Source of the exception.</param>
        /// <param name="errorCode">An error key which is used to look up the readable message in a list of resources.</param>
        /// <param name="target">Additional information about the target RCD we attempted to connect to.</param>
        /// <param name="innerException">The wrapped exception.</param>
        public OnlineServiceFaultException(ExceptionSource exceptionSource, ErrorCode errorCode, FullDeviceInfo target, Exception innerException)
            : base(ExceptionHandler.CreateErrorInfo(exceptionSource, errorCode, target, innerException))
        {
            // The target passes through CreateErrorInfo as its DeviceInfo id only; the full object
            // is kept here so callers can show host details.
            this.TargetDevice = target;
        }
    }
}

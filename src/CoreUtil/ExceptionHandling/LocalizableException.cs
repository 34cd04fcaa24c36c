/*
 * Wraps a MessageInfo in an exception whose message is that info's ToString text, or null when no
 * info is given, so callers can read the structured info back through the MessageInfo property.
 */
using System;
using System.Runtime.Serialization;

namespace BelneVel.CoreUtil.ExceptionHandling
{
	/// <summary>
	/// An exception that carries a MessageInfo; the info's text is the exception's message.
	/// </summary>
	[Serializable]
	public class LocalizableException : Exception
	{
		public LocalizableException()
		{
		}

		public LocalizableException(MessageInfo messageInfo)
			: this(messageInfo, SeverityLevel.Error, LogLevel.None)
		{
		}

		public LocalizableException(MessageInfo messageInfo, SeverityLevel severityLevel, LogLevel logLevel)
			: base(messageInfo?.ToString())
		{
			MessageInfo = messageInfo;
		}

		public LocalizableException(MessageInfo messageInfo, Exception innerException)
			: base(messageInfo?.ToString(), innerException)
		{
			MessageInfo = messageInfo;
		}

		protected LocalizableException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}

		/// <summary>
		/// Set only by the constructors that take a MessageInfo; the parameterless and
		/// serialization constructors leave it null.
		/// </summary>
		public MessageInfo MessageInfo { get; private set; }
	}
}

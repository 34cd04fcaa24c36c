/*
 * Serializable message record holding a code, a source, text or a resource key with arguments, a
 * sender and extra key/value items; DataAccessFacade's writes return these. Through
 * IExtensibleDataObject, ExtensionData keeps data members this class does not declare, so they
 * survive a deserialize-and-serialize round trip.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using BelneVel.CoreUtil.Attributes;

namespace BelneVel.CoreUtil.ExceptionHandling
{
	[DataContract(Namespace = @"BelneVel.Contracts")]
	public class MessageInfo : IExtensibleDataObject
	{
		public MessageInfo()
		{
			Source = ExceptionSource.Unknown;
			// Both constructors give ItemList an empty dictionary, but MessageArguments and the
			// strings stay null until set.
			ItemList = new Dictionary<string, string>();
		}

		public MessageInfo(
			[CanBeUnknown] ExceptionSource source,
			[CanBeNegative] [CanBeZero] int code)
		{
			Source = source;
			Code = code;
			ItemList = new Dictionary<string, string>();
		}

		[DataMember]
		public int Code { get; set; }

		public ExtensionDataObject ExtensionData { get; set; }

		[DataMember]
		public Dictionary<string, string> ItemList { get; set; }

		[DataMember]
		public string Message { get; set; }

		[DataMember]
		public List<string> MessageArguments { get; set; }

		[DataMember]
		public string MessageKey { get; set; }

		[DataMember]
		public string MessageResource { get; set; }

		[DataMember]
		public string Sender { get; set; }

		[DataMember]
		public ExceptionSource Source { get; set; }

		public override string ToString()
		{
			// Prefers Message when it is non-empty, otherwise returns MessageKey, which may itself
			// be null.
			if (!String.IsNullOrEmpty(Message))
			{
				return Message;
			}

			return MessageKey;
		}
	}
}

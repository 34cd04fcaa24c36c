/*
 * Marker with no members, saying a parameter or return value may be unknown, as on MessageInfo's
 * source parameter.
 */
using System;

namespace BelneVel.CoreUtil.Attributes
{
	[AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue, AllowMultiple = false, Inherited = false)]
	public class CanBeUnknownAttribute : Attribute
	{
	}
}

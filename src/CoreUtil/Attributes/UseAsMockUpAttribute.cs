/*
 * Marker with no members for constructors or return values to use when building mock-ups, as on
 * PackageStateInfo.
 */
using System;

namespace BelneVel.CoreUtil.Attributes
{
	[AttributeUsage(AttributeTargets.Constructor | AttributeTargets.ReturnValue, AllowMultiple = false, Inherited = true)]
	public class UseAsMockUpAttribute : Attribute
	{
	}
}

/*
 * Parameter marker whose string must be non-empty, as StringAttribute enforces.
 */
using System;

namespace BelneVel.CoreUtil.Attributes
{
	[AttributeUsage(AttributeTargets.Parameter, AllowMultiple = false, Inherited = false)]
	public class ValidStringAttribute : StringAttribute
	{
		public ValidStringAttribute(string value)
			: base(value)
		{
		}
	}
}

/*
 * Parameter marker, repeatable, naming another parameter that this one must be at least equal to;
 * RangeAttribute's maxValue uses it.
 */
using System;

namespace BelneVel.CoreUtil.Attributes
{
	[AttributeUsage(AttributeTargets.Parameter, AllowMultiple = true, Inherited = false)]
	public class MustBeGreaterThanOrEqualToAttribute : ParameterAttribute
	{
		public MustBeGreaterThanOrEqualToAttribute(string parameterName)
			: base(parameterName)
		{
		}
	}
}

/*
 * Declares an inclusive long range for a parameter or return value, and several may be applied to
 * one target.
 */
using System;

namespace BelneVel.CoreUtil.Attributes
{
	[AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue, AllowMultiple = true, Inherited = false)]
	public class RangeAttribute : Attribute
	{
		public RangeAttribute(
			[CanBeNegative, CanBeZero]
			long minValue,
			[CanBeNegative, CanBeZero]
			[MustBeGreaterThanOrEqualTo("minValue")]
			long maxValue)
		{
			// Equal bounds pass, e.g. (5, 5), while (6, 5) throws ArgumentException.
			if (minValue > maxValue)
			{
				throw new ArgumentException("minValue > maxValue");
			}

			MinValue = minValue;
			MaxValue = maxValue;
		}

		public long MinValue { get; private set; }

		public long MaxValue { get; private set; }
	}
}

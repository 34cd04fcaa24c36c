/*
 * Base class for attributes holding one string; both null and empty values throw
 * ArgumentNullException.
 */
using System;

namespace BelneVel.CoreUtil.Attributes
{
	public abstract class StringAttribute : Attribute
	{
		protected StringAttribute(string value)
		{
			if (string.IsNullOrEmpty(value))
			{
				throw new ArgumentNullException("value");
			}

			Value = value;
		}

		public string Value { get; private set; }
	}
}

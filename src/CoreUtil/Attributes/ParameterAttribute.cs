/*
 * Base class for attributes that refer to another parameter by name; both null and empty names
 * throw ArgumentNullException.
 */
using System;

namespace BelneVel.CoreUtil.Attributes
{
	public abstract class ParameterAttribute : Attribute
	{
		protected ParameterAttribute(string parameterName)
		{
			if (string.IsNullOrEmpty(parameterName))
			{
				throw new ArgumentNullException("parameterName");
			}

			ParameterName = parameterName;
		}

		public string ParameterName { get; private set; }
	}
}

/*
 * Names an exception type that a constructor or method may throw, and may be repeated per member.
 */
using System;

namespace BelneVel.CoreUtil.Attributes
{
	[AttributeUsage(AttributeTargets.Constructor | AttributeTargets.Method, AllowMultiple = true, Inherited = false)]
	public class ThrowsAttribute : Attribute
	{
		public ThrowsAttribute(Type exception)
		{
			if (exception == null)
			{
				throw new ArgumentNullException("exception");
			}

			// IsAssignableFrom also accepts the same type, so typeof(Exception) passes, while
			// typeof(string) throws.
			if (!typeof(Exception).IsAssignableFrom(exception))
			{
				throw new ArgumentException("exception does not inherit from Exception");
			}

			Exception = exception;
		}

		public Type Exception { get; private set; }
	}
}

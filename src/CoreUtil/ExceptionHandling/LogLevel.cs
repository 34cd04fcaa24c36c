/*
 * Log levels for LocalizableException; None is its sole member.
 */
namespace BelneVel.CoreUtil.ExceptionHandling
{
	public enum LogLevel
	{
		None
	}
}

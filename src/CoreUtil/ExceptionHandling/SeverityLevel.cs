/*
 * Severity levels for LocalizableException; Error is its sole member.
 */
namespace BelneVel.CoreUtil.ExceptionHandling
{
	public enum SeverityLevel
	{
		Error
	}
}

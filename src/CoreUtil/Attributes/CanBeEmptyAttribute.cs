/*
 * Marker with no members, saying a parameter or return value may be empty.
 */
using System;

namespace BelneVel.CoreUtil.Attributes
{
    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue, AllowMultiple = false, Inherited = false)]
    public class CanBeEmptyAttribute : Attribute
    {
    }
}

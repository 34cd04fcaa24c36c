/*
 * Marker with no members, saying a parameter may be negative.
 */
using System;

namespace BelneVel.CoreUtil.Attributes
{
    [AttributeUsage(AttributeTargets.Parameter, AllowMultiple = false, Inherited = false)]
    public class CanBeNegativeAttribute : Attribute
    {
    }
}

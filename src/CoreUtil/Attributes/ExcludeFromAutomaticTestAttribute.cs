/*
 * Marker with no members that excludes an assembly, module, type, constructor, delegate or method
 * from automatic tests; because it is inherited, derived types carry it too.
 */
using System;

namespace BelneVel.CoreUtil.Attributes
{
    [AttributeUsage(
        AttributeTargets.Assembly | AttributeTargets.Class | AttributeTargets.Constructor | AttributeTargets.Delegate |
        AttributeTargets.Method |
        AttributeTargets.Module | AttributeTargets.Struct, AllowMultiple = false, Inherited = true)]
    public class ExcludeFromAutomaticTestAttribute : Attribute
    {
    }
}

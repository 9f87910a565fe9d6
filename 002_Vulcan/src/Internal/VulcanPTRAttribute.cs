using System;

namespace Vulcan.Internal
{
    /// <summary>
    /// This attribute is added by Vulcan when the compiler
    /// translates a PTR field (struct) to a IntPtr (class)
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class VulcanPTRAttribute : System.Attribute
    {
        public VulcanPTRAttribute()
        { }
    }
}

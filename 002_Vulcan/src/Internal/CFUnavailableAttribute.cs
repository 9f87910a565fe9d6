using System;

namespace Vulcan.Internal
{
    /// <summary>
    /// Optional attribute, is not used by the compiler but can be used
    /// to indicate that a method is not yet supported by the compatibility 
    /// functions.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    sealed public class CFUnavailableAttribute : System.Attribute
    {
        public CFUnavailableAttribute()
		{ }
    }
}

using System;

namespace Vulcan.Internal {
    /// <summary>
    /// This attribute is added by vulcan to fields that are
    /// the translation of VO Instance Variables
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class IsVOInstanceAttribute : System.Attribute
	{
        public IsVOInstanceAttribute ()
		{ }
    }
}

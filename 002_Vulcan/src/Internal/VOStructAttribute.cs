using System;

namespace Vulcan.Internal
{
    /// <summary>
    /// This attribute is added by Vulcan when a struct is compiled..
    /// </summary>
    [AttributeUsage(AttributeTargets.Struct)]
    public sealed class VOStructAttribute : System.Attribute
    {
        public int size;
        public int largestMemberSize;
        public VOStructAttribute(int _size, int _largestMemberSize)
        {
            size = _size;
            largestMemberSize = _largestMemberSize;
        }
    }
}

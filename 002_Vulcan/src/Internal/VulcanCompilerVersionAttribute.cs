using System;

namespace Vulcan.Internal
{
    /// <summary>
    /// This attribute is added by the compiler Place this on an Assembly to define the compiler version
    /// </summary>
    [AttributeUsage(AttributeTargets.Assembly)]
    public sealed class VulcanCompilerVersionAttribute : System.Attribute
    {
        private  String  _version;

        public VulcanCompilerVersionAttribute(String version)
        {
            _version = version;
        }
        public String version
        {
            get
            {
                return _version;
            }
        }
    }
}

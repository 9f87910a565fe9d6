using System;

namespace Vulcan
{
    /// <summary>
    /// On an assembly, indicates the namespace that should be implicilt in for the entire assembly.
    /// </summary>
    [AttributeUsage(AttributeTargets.Assembly)]
    public sealed class VulcanImplicitNamespaceAttribute: Attribute
    {
        private String _namespace;

        public VulcanImplicitNamespaceAttribute(String Namespace)
        {
            _namespace = Namespace;
        }
        public String Namespace
        {
            get { return _namespace; }
        }
    }
}

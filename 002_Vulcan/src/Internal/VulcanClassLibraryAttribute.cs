using System;

#pragma warning disable 1591
namespace Vulcan.Internal
{
    /// <summary>
    /// This attribute is added by vulcan compiler when the compiler is set to Class Library Mode
    /// </summary>
    [AttributeUsage(AttributeTargets.Assembly)]
    public class VulcanClassLibraryAttribute : System.Attribute
    {
        private String _globalClassName;
        private String _defaultNamespace;

        public VulcanClassLibraryAttribute(String globalClassName, String defaultNamespace)
        {
            _globalClassName = globalClassName;
            _defaultNamespace = defaultNamespace;
        }
        public String globalClassName
        {
            get { return _globalClassName; }
        }

        public String defaultNamespace
        {
            get { return _defaultNamespace; }
        }
    }
}

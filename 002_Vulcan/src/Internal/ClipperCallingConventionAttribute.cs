using System;

namespace Vulcan.Internal
{
    /// <summary>
    /// This attribute is added by vulcan when a method is compiled with CallType Clipper
    /// and specifies the names of the paramaters .
    /// 
    /// ParameterNames is an array of strings.  Each string is a comma delimited list of parameters.
    /// 
    /// </summary>
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Constructor)]
    public sealed class ClipperCallingConventionAttribute : System.Attribute
    {
        private string[] _parameterNames;

        public ClipperCallingConventionAttribute(params string[] parameterNames)
        {
            _parameterNames = parameterNames;
        }

        public string[] ParameterNames
        {
            get { return _parameterNames; }
        }
    }
}

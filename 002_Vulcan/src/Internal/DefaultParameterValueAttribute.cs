using System;

namespace Vulcan.Internal {
    /// <summary>
    /// This attribute is added by vulcan when a parameter has a default value
    /// next to the parameter we place a Nullable argument that indicates if the 
    /// actual argument has been specified.
    /// </summary>
    [AttributeUsage(AttributeTargets.Parameter)]
    public sealed class DefaultParameterValueAttribute : System.Attribute {
        /// <summary>
        /// default Value
        /// </summary>
        private object _value;
        private int    _flag;
        public DefaultParameterValueAttribute(object value, int flag) {
            _value = value;
            _flag = flag;
        }
        public object Value
        {
            get
            {
                return _value;
            }
        }
        public int Flag
        {
            get
            {
                return _flag;
            }
        }
    }
}

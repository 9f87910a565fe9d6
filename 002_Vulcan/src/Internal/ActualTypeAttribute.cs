using System;

namespace Vulcan.Internal 
{
	/// <summary>
	/// This attribute is added by vulcan when a AS type has been
	/// translated to object or IVarGet
	/// </summary>
	[AttributeUsage(AttributeTargets.Parameter)]
	public sealed class ActualTypeAttribute : System.Attribute
	{
        /// <summary>
        /// The actual type of the parameter excluding the nullable modifier
        /// </summary>
        private Type _value;
        public ActualTypeAttribute(Type t)
		{
			_value = t;
		}
        public Type value
        {
            get
            {
                return _value;
            }
        }
	}
}

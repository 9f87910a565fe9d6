using System;

namespace Vulcan.Runtime
{
    /// <summary>
    /// VO-compatible Severity Enum
    /// </summary>
    /// <remarks>
    /// default, can return with optional value substituted \n
    /// can not return, failed with an error \n
    /// can not return, original exception returned          
    /// </remarks>
    public enum Severity : uint  
	{				  
        /// <summary>
        /// default, can return with optional value substituted 
        /// </summary>
		ES_WARNING      = 1,	
        
        /// <summary>
        /// can not return, failed with an error 
        /// </summary>
        ES_ERROR        = 2,	
        
        /// <summary>
        /// can not return, original exception returned
        /// </summary>
		ES_CATASTROPHIC = 3
	};
}

using System;
namespace Vulcan.RDD
{
	/// <summary>
	/// Mechanism of interacting with the Database runtime.
	/// </summary>
	public struct DBLOCKINFO
	{
        public enum LockMethod : int
    	{
    	  DBLM_EXCLUSIVE = 1,
          DBLM_MULTIPLE  = 2,
          DBLM_FILE      = 3,
    	};
        
        public  object            recID;
        public  LockMethod        uiMethod;
        public  bool              fResult;
	} ;
}

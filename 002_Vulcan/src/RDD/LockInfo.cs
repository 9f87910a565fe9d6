/*
 * Stream plus offset and length for a lock; LockMode picks lock or unlock.
 */
namespace Vulcan.RDD
{
	public struct LOCKINFO
	{
		public System.IO.FileStream file;
		public int Space;
		public int uiRetries;
		public int uiTag; 

		public uint lLockOffset;
		public uint dwLockLength;
	};

	public enum LockMode {
		T_LOCK    = 0,
		T_UNLOCK = 1
	} ;

}

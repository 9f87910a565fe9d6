/*
 * Pairs a source index and a destination index as unsigned integers.
 */
using Vulcan.Runtime;

namespace Vulcan.RDD
{
	public struct DBTRANSITEM 
	{
        public uint  uiSource;
        public uint  uiDest;
     }
}

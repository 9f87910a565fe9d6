/*
 * Holds one _JOINFIELD slot per field for a join, along with a destination selector value that
 * callers set themselves.
 */
namespace Vulcan
{
    using System.Runtime.InteropServices;
    using Vulcan.RDD;
#pragma warning disable 1591

    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    public class _JOINLIST
    {
        public uint uiDestSel; 	
        public _JOINFIELD[] jfldInfo;
        
        public _JOINLIST( int nFields )
		{
			// Slots start as default values; uiCount reports this fixed length, not how many slots
			// were filled in.
			this.jfldInfo = new _JOINFIELD[nFields];
		}

        // Property
        public uint uiCount	
        { 
            get
            {
                return (uint)this.jfldInfo.Length; 
            }
        }

    }
  
#pragma warning restore 1591
}

/*
 * Bundles a codeblock, a text string and a boolean flag for filtering.
 */
using Vulcan.Runtime;

namespace Vulcan.RDD
{
    public struct DBFILTERINFO 
	{
		public ICodeblock itmCobExpr  ;
		public string     abFilterText;   
		public bool       fFilter     ;    
	} 
}

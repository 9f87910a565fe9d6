using Vulcan.Runtime;
using Vulcan.RDD;

namespace Vulcan.RDD {
	/* ============================================================================
	 * Order Condition Info
	 * ============================================================================ */
	public class DBORDERCONDINFO {
		public bool  fActive;           // Is it active? TRUE or FALSE
		public string abFor;             // For condition in macro format
		public ICodeblock itmCobFor;           // For condition as a codeblock
		public ICodeblock itmCobWhile;         // While condition as a codeblock
		public ICodeblock itmCobEval;          // Evaluation codeblock
		public int lStep;                // Evaluation step
		public int lStartRecno;          // Start record number (usually used for dictionary order)
		public int lNextCount;           // Next number of records
		public int lRecno;               // Record number
		public bool fRest;               // TRUE if ALL otherwise FALSE
		public bool fDescending;         // TRUE if order is descending
		public bool fScoped;             // TRUE if scoping is enabled
		public bool fAll;                // TRUE if all records in scope otherwise FALSE
		public bool fAdditive;           // TRUE if OrdCondSet, FALSE if OrdSetScope
		public bool fUseCurrent;         // TRUE if use current index FALSE not used
		public bool fCustom;             // Maintain order as custom
		public bool fNoOptimize;         // TRUE if Don't let Rushmore optimize for
		// this condition
	}
}

/*
 * A two-argument codeblock that compares the first elements of two arrays with less-than. Eval
 * takes arguments 0 and 1 and passes them to IsLess, so the result can serve as an ordering
 * predicate.
 */
#pragma warning disable 1591
#region VO Code Blocks
namespace Codeblocks
{
	/// <summary>
	/// The Codeblock-class for the code:{|x,y|x[1]<y[1]} 
	/// </summary>
	[System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
	internal sealed class LessThanBlock : Vulcan.Codeblock //:{|x,y|x[1]<y[1]}
	{

		public override Vulcan.__Usual Eval(params Vulcan.__Usual[] a) { 
			return IsLess( _BlockArg(a,0), _BlockArg(a,1) );
		}

		private Vulcan.__Usual IsLess(Vulcan.__Usual x , Vulcan.__Usual y)
		{
			// Index 0 here is the element written as x[1] in the block, because __GetElement takes
			// zero-based positions.
			return ((Vulcan.__Array)x).__GetElement(0) < ((Vulcan.__Array)y).__GetElement(0);
		}


		[System.Diagnostics.DebuggerNonUserCode]
		internal LessThanBlock():base(2) { ; }
	} 
}
#endregion


#pragma warning restore 1591

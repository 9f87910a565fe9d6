/*
 * A two-argument codeblock that evaluates to whether x's element at index 1 is less than y's
 * element at index 1. Both arguments must be arrays, so it can serve as an ordering block for
 * arrays of arrays.
 */
using System.Diagnostics;
using System.Runtime.InteropServices;
using Vulcan;
using CalvaVex.Classmate;
using CalvaVex.ReportPro3;

namespace Codeblocks
{
	[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
	sealed class SecondElementLessBlock : Codeblock
	{
		public override __Usual Eval( params __Usual[] args )
		{
			return this.Evaluate(Codeblock._BlockArg(args, 0), Codeblock._BlockArg(args, 1));
		}
		
		private __Usual Evaluate( __Usual x, __Usual y )
		{
			return (__Usual)(((__Array)x).__GetElement(1) < ((__Array)y).__GetElement(1));
		}
		[DebuggerNonUserCode()]
		internal SecondElementLessBlock() : base(2)
		{
		}
	}
}
